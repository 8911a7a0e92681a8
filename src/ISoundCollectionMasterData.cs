/*
 * Holds the default BGM volume as a float.
 */
namespace Gardador.SBW
{

    public interface ISoundCollectionMasterData
    {
        float DefaultBGMVolume { get; }
    }

}
