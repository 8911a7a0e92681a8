/*
 * An ability list entry: its button and whether it can be selected.
 */
namespace Gardador.SBW
{
    public interface IAbilityListButton
    {
        IUIButtonSetter Button { get; }

        bool IsSelectable { get; }
    }
}
