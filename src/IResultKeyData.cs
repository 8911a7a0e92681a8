/*
 * Holds the string keys for the result page container and its result, treasure and score views.
 */
namespace Gardador.SBW
{
    public interface IResultKeyData
    {
        string ResultPageContainerKey { get; }
        string ResultViewKey { get; }
        string TreasureResultViewKey { get; }
        string ResultScoreViewKey { get; }
    }

}
