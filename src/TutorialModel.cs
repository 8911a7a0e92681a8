/*
 * Holds the state of the running tutorial: the active named data set, the index of the current
 * step, the input map switcher, the player input, and three subjects that the presenters listen
 * to. StartTutorial loads the set by name, resets the index and replaces the switcher. It then
 * either pushes the tutorial page or, if the tutorial container already holds a page, raises an
 * overwrite so that page shows the new set instead. Last, it saves the name. NextTutorial advances
 * the index, GetTutorialData reads it, and Finish pops the tutorial page.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Arbor;
using Gardador.SBW.InputImposter;
using UniRx;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class TutorialModel : ITutorialModel
    {
        [Inject]
		private ITutorialKeyData  tutorialKeyData;
        [Inject]
        private IInGameKeyData    inGameKeyData;
        [Inject]
        private ITutorialSettings tutorialSettings;

        [Inject]
        private IPauseEventSetter                pauseEvent;
        [Inject]
        private IInGameTutorialEventTrigger      inGameTutorialEvent;
        [Inject]
        private IIngameTutorialActionEvent       ingameTutorialActionEvent;
        [Inject]
        private ISaveDataHolder                  saveDataHolder;
        [Inject]
        private ISaveLoadEventSetter             saveLoadEvent;
        
        private InputActionMapSwitcher           inputActionMapSwitcher;
        private PlayerInput                      playerInput;

        private readonly Subject<Unit>           onSetUp                     = new();
        private readonly Subject<Unit>           onTutorialMessageFinished   = new();
        private readonly Subject<Unit>           onTutorialOverwrite         = new();

        private string                           tutorialName;
        private int                              tutorialCount;
        private List<TutorialData>               tutorialData;

        private PageContainer                    tutorialContainer;
        /// <summary>
        /// Caches the first successful Find. Unity's overloaded != makes a destroyed container
        /// count as null, so it is looked up again.
        /// </summary>
        private PageContainer TutorialContainer => tutorialContainer != null ? tutorialContainer : tutorialContainer = PageContainer.Find(TutorialContainerKey);

        public string TutorialViewKey             => tutorialKeyData.TutorialViewKey;
        public string TutorialMessageViewKey      => tutorialKeyData.TutorialMessageViewKey;
        public string TutorialKeyGuideViewKey     => tutorialKeyData.TutorialKeyGuideViewKey;
        public string TutorialTipsDialogViewKey   => tutorialKeyData.TutorialTipsDialogViewKey;
        public string TutorialContainerKey        => inGameKeyData.TutorialContainerKey;
        public string TutorialSubContainerKey     => tutorialKeyData.TutorialSubContainerKey;
        
        public InputActionMapSwitcher InputActionMapSwitcher => inputActionMapSwitcher;
        public PlayerInput PlayerInput => playerInput;
        /// <summary>
        /// Reads through the switcher, so it only works after StartTutorial has created one.
        /// </summary>
        public InputActions.UIActions UIActions => inputActionMapSwitcher.InputActions.UI;

        public IObservable<Unit> OnSetUp => onSetUp;
        public IObservable<Unit> OnTutorialMessageFinished => onTutorialMessageFinished;
        public IObservable<Unit> OnTutorialOverwrite => onTutorialOverwrite;

        public IPauseEventSetter PauseEvent => pauseEvent;
        public IInGameTutorialEvent IngameTutorialEvent => inGameTutorialEvent;
        /// <summary>
        /// Both properties return the same injected object, one through its event interface and one
        /// through its trigger interface.
        /// </summary>
        public IInGameTutorialEventTrigger IngameTutorialEventTrigger => inGameTutorialEvent;
        public IIngameTutorialActionEvent IngameTutorialActionEvent => ingameTutorialActionEvent;

        public bool IsInTransition => TutorialContainer.IsInTransition;
        public bool IsOnTutorial { get; private set; }

        public void Setup()
        {
            onSetUp.OnNext(Unit.Default);
        }

        /// <summary>
        /// Returns null once the index passes the end. For example, with 3 steps a tutorialCount of
        /// 3 gives null. Requires StartTutorial first, because tutorialData is null until then.
        /// </summary>
        public TutorialData GetTutorialData()
        {
            if (tutorialCount >= tutorialData.Count)
            {
                return null;
            }

            return tutorialData[tutorialCount];
        }

        public bool IsTimeStopTutorial()
        {
            // Unlike GetTutorialData, this returns false safely when no tutorial has been started.
            if (tutorialData == null) return false;
            if (tutorialCount >= tutorialData.Count) return false;

            var data = GetTutorialData();
            if (data == null) return false;

            var tutorialType = data.Type;

            // Only Message and Dialog steps stop time; KeyGuide and None steps return false.
            return tutorialType == TutorialData.TutorialType.Message || tutorialType == TutorialData.TutorialType.Dialog;
        }

        public bool NextTutorial()
        {
            // The index grows even past the end. With 2 steps, calls from index 0 return true and
            // then false, leaving the count at 2, so GetTutorialData then returns null.
            tutorialCount++;

            return (tutorialCount < tutorialData.Count);
        }

        public void SubTutorialFinished()
        {
            onTutorialMessageFinished.OnNext(Unit.Default);
        }

        public void TutorialOverwrite()
        {
            onTutorialOverwrite.OnNext(Unit.Default);
        }

        private TutorialDataSet GetTutorialDataSet()
        {
            // First throws InvalidOperationException when no set has this name; with duplicate
            // names, the first set in settings order wins.
            return this.tutorialSettings
                        .TutorialDataSet
                        .Where(dataSet => dataSet.TutorialName == tutorialName)
                        .First();
        }

        public void StartTutorial(string tutorialName, PlayerInput playerInput)
        {
            this.tutorialName = tutorialName;
            this.tutorialData = GetTutorialDataSet().TutorialData;
            this.tutorialCount = 0;

            // Each start gets a fresh switcher, and TutorialMessagePresenter compares references
            // against it to detect that a newer tutorial has started.
            inputActionMapSwitcher?.Dispose();
            inputActionMapSwitcher = new InputActionMapSwitcher(playerInput);
            this.playerInput = playerInput;

            // An existing page means a tutorial presenter is already listening, so the overwrite
            // makes it show step 0 of the new set instead of pushing a second page.
            if (TutorialContainer.Pages.Count > 0)
            {
                TutorialOverwrite();
            }
            else
            {
                TutorialContainer.Push(TutorialViewKey, false, true);
            }
            
            // Only the tutorial name is stored, not the step index.
            Save();

            IsOnTutorial = true;
        }

        public void Finish()
        {
            if (TutorialContainer.Pages.Count > 0)
            {
                TutorialContainer.Pop(false);
                // Clears the covered state, which TutorialPresenter uses to leave pause when the
                // stage map is closed.
                inGameTutorialEvent.ScreenCovered(false);
            }

            IsOnTutorial = false;
        }

        public void Save()
        {
            saveDataHolder.GameSave.SetTutorialName(tutorialName);
            saveLoadEvent.Save(false);
        }
    }
}
