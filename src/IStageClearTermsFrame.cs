/*
 * Sets the text shown in the stage clear terms frame.
 */
namespace Gardador.SBW
{

    public interface IStageClearTermsFrame
    {
        void SetText(string text);
    }

}
