/*
 * Exposes the UI button behind one stage select entry.
 */
namespace Gardador.SBW
{

    public interface IStageSelectButton
    {
        IUIButtonSetter Button { get; }
    }

}
