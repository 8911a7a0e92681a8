/*
 * Exposes the UI button behind one sound effect name entry.
 */
namespace Gardador.SBW
{

    public interface ISoundEffectNameButton
    {
        IUIButtonSetter Button { get; }
    }

}
