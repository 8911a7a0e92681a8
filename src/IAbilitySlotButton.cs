/*
 * An ability slot entry, exposing only its button.
 */
namespace Gardador.SBW
{
    public interface IAbilitySlotButton
    {
        IUIButtonSetter Button { get; }
    }
}
