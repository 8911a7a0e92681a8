/*
 * Tutorial state and control. It carries view and container keys, in-tutorial and in-transition
 * flags, the input map switcher, player input and UI actions, streams for setup, message finished
 * and overwrite, and the pause and in-game tutorial event hooks. StartTutorial takes a tutorial
 * name and the PlayerInput to drive it. GetTutorialData reads the current data, and NextTutorial,
 * SubTutorialFinished, TutorialOverwrite and Finish move the flow on or end it.
 */
using static Gardador.SBW.InputImposter.InputActions;
using System;
using UniRx;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    /// <summary>
    /// チュートリアルステート
    /// </summary>
    public interface ITutorialModel
    {
        string TutorialViewKey { get; }
        string TutorialMessageViewKey { get; }
        string TutorialKeyGuideViewKey { get; }
        string TutorialTipsDialogViewKey { get; }
        string TutorialContainerKey { get; }
        string TutorialSubContainerKey { get; }
        bool IsOnTutorial { get; } // チュートリアル中かどうか
        bool IsInTransition { get; } // 表示のトランジション中かどうか
        InputActionMapSwitcher InputActionMapSwitcher { get; }
        PlayerInput PlayerInput { get; }
        UIActions UIActions { get; }
        IObservable<Unit> OnSetUp { get; }
        IObservable<Unit> OnTutorialMessageFinished {  get; }
        IObservable<Unit> OnTutorialOverwrite { get; }
        IPauseEventSetter PauseEvent { get; }
        IInGameTutorialEventTrigger IngameTutorialEventTrigger { get; }
        IIngameTutorialActionEvent IngameTutorialActionEvent { get; }
        void Setup();

        TutorialData GetTutorialData();

        bool IsTimeStopTutorial();

        bool NextTutorial();

        void SubTutorialFinished();

        void TutorialOverwrite();
        void StartTutorial(string tutorialName, PlayerInput playerInput);
        void Finish();
    }
}
