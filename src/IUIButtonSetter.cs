/*
 * Selects the button, wires its up, down, left and right neighbours for navigation, and sets
 * whether it is enabled and selectable.
 */
namespace Gardador.SBW
{
    public interface IUIButtonSetter : IUIButton
    {
        void Select();
        void SetSelectOnUp(UIButton button);
        void SetSelectOnDown(UIButton button);
        void SetSelectOnLeft(UIButton button);
        void SetSelectOnRight(UIButton button);
        void SetEnable(bool value);
        void SetSelectable(bool value);
    }
}
