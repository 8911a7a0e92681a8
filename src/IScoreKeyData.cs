/*
 * Holds the string key that identifies the score view.
 */
namespace Gardador.SBW
{

    public interface IScoreKeyData
    {
        string ScoreViewKey { get; }
    }

}
