/*
 * Write side of the option model. It sets the option type and input objects, looks up button lists
 * and text entry names, loads the map scene for a world number, turns input off and on, and raises
 * the menu events.
 */
using Cysharp.Threading.Tasks;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

namespace Gardador.SBW
{
    public interface IOptionModelSetter : IOptionModel
    {
        void SetOptionType(OptionType type);

        void InitInputActionMapSwitcher(PlayerInput playerInput);
        
        void SetMultiplayerEventSystem(MultiplayerEventSystem multiplayerEventSystem);
        void SetUIInputModule(InputSystemUIInputModule uiInputModule);
        
        /// <summary>
        /// These three lookups mirror the ones declared on IOptionButtonsData, taking the same
        /// argument types.
        /// </summary>
        System.Collections.Generic.IReadOnlyList<OptionButtonType> FindShowOptionButtonTypeList(OptionType type);
        string FindButtonLabelTextEntryName(OptionButtonType type);
        string FindButtonDescriptionTextEntryName(OptionButtonType type);

        /// <summary>現在のワールドのマップシーン読み込み</summary>
        UniTask LoadStageSelectMapSceneAsync(int worldNumber);
        
        void Cancel();
        
        /// <summary>メインメニューに戻った直後</summary>
        void PostWillPopEnterMainMenu();
        
        void DisableInput();
        void EnableInput();

        /// <summary>終了</summary>
        void ExitMainMenu();

        void SubmitMainMenu(OptionButtonType type);
    }
}
