/*
 * Timing in seconds for showing, holding and hiding the world symbol.
 */
namespace Gardador.SBW
{
    public interface IWorldSymbolAnimationSetting
    {
        float SymbolShowedTimeSeconds { get; }
        float ShowWaitTimeSeconds { get; }
        float HideWaitTimeSeconds { get; }
    }
}
