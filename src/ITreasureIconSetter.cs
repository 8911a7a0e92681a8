/*
 * Turns a treasure icon's image on or off.
 */
namespace Gardador.SBW
{
    public interface ITreasureIconSetter
    {
        void SetEnableIconImage(bool isEnabled);
    }
}
