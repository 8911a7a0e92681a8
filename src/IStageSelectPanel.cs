/*
 * Reports whether a stage select panel is selected.
 */
namespace Gardador.SBW
{

    public interface IStageSelectPanel
    {
        bool IsSelected { get; }
    }
}
