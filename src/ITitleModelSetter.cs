/*
 * Title model writes: set the selected index, set up player input, start the BGM, look up button
 * labels and descriptions, and load the stage select map scene.
 */
namespace Gardador.SBW
{
    public interface ITitleModelSetter : ITitleModel
    {
        void SetSelectButtonIndex(int value);
        void SetPlayerInput();
        void PlayBGM();
        string FindButtonLabelEntryKey(TitleMenuButtonType type);
        string FindButtonDescriptionText(TitleMenuButtonType type);
        void LoadStageSelectMapScene();
    }
}
