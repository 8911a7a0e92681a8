/*
 * Adds setting the entry key and the displayed name text.
 */
namespace Gardador.SBW
{

    public interface ISoundEffectNameButtonSetter : ISoundEffectNameButton
    {
        void SetEntry(string key);
        void SetNameText(string text);
    }

}
