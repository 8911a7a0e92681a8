/*
 * Holds the string key of the skip gauge view.
 */
namespace Gardador.SBW
{

    public interface ISkipMasterData
    {
        string SkipGaugeViewKey { get; }
    }

}
