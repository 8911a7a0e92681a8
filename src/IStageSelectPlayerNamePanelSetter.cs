/*
 * Drives one player's name panel on stage select: it shows or hides the panel with optional
 * animation and sets the name text, player colour, join colour and join key guide.
 */
namespace Gardador.SBW
{
    public interface IStageSelectPlayerNamePanelSetter
    {
        void Enter(bool isPlayAnimation = true);
        void Exit(bool isPlayAnimation = true);
        void SetNameText(string nameText);
        void SetPlayerColor(int playerID);
        void SetJoinColor();
        /// <summary>
        /// null の場合は何も表示しない
        /// </summary>
        void SetJoinKeyGuide(InputGuideFormatter.ControllerType? controllerType);
    }
}
