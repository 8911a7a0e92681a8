/*
 * Holds the stage select map menu's state: pass-through properties expose injected key data and
 * models, and calls for panel enter, panel exit and submit are turned into observable events.
 * Submit also sets a flag that stays true until Reset, so code that reads IsSubmit later can still
 * tell a submission happened after the event has fired.
 */
using System;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UniRx;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class StageSelectMapMenuModel : IStageSelectMapMenuModelSetter, IStageSelectMapMenuModel
    {
        /// <summary>
        /// Subjects behind the public observables; they are never completed here, so subscribers
        /// stay attached for the model's lifetime.
        /// </summary>
        private readonly Subject<Transform> onStageSelectPanelEnter = new Subject<Transform>();
        private readonly Subject<Unit> onStageSelectPanelExit = new Subject<Unit>();
        private readonly Subject<Unit> onSubmit = new Subject<Unit>();

        [Inject] private IMainContainerKeyData mainContainerKeyData;
        [Inject] private IStatusMenuKeyData statusMenuKeyData;
        [Inject] private IStageSelectKeyData stageSelectKeyData;
        [Inject] private IWorldMapMenuKeyData worldMapMenuKeyData;
        [Inject] private IOptionKeyData optionKeyData;
        [Inject] private IStageSelectMapModel stageSelectMapModel;
        [Inject] private ISelectedStageModelSetter selectedStageModel;
        [Inject] private IWorldMapMenuModelSetter worldMapMenuModel;
        [Inject] private IStageSelectMapOptionModel optionModel;
        [Inject] private IStatusModel statusModel;
        [Inject] private IItemPlacementResolver itemPlacementResolver;
        [Inject] private IStageConditionRepository stageConditionRepository;
        [Inject] private IStageImageMasterData stageImageMasterData;
        [Inject] private IStageSelectMapState stageSelectMapState;
        [Inject] private IHiddenTomConditionRepository hiddenTomConditionRepository;

        private bool isSubmit;

        /// <summary>
        /// Keys are read from the key data on every access, not copied at construction.
        /// </summary>
        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public string StageSelectMapPageContainerKey => stageSelectKeyData.StageSelectMapPageContainerKey;
        public string SubStageSelectViewKey => stageSelectKeyData.SubStageSelectViewKey;
        public string StatusViewKey => statusMenuKeyData.StatusViewKey;
        public string WorldMapMenuKey => worldMapMenuKeyData.WorldMapMenuKey;
        public string OptionViewKey => optionKeyData.StageSelectMapOptionViewKey;
        public IStageConditionRepository StageConditionRepository => stageConditionRepository;
        public IStageImageMasterData StageImageMasterData => stageImageMasterData;
        public IStageSelectMapModel StageSelectMapModel => stageSelectMapModel;
        public ISelectedStageModelSetter SelectedStageModel => selectedStageModel;
        public IStatusModel StatusModel => statusModel;
        public IItemPlacementResolver ItemPlacementResolver => itemPlacementResolver;
        public IWorldMapMenuModelSetter WorldMapMenuModel => worldMapMenuModel;
        public IStageSelectMapOptionModel OptionModel => optionModel;

        public IObservable<Transform> OnStageSelectPanelEnter => onStageSelectPanelEnter;

        public IObservable<Unit> OnStageSelectPanelExit => onStageSelectPanelExit;

        public IObservable<Unit> OnSubmit => onSubmit;
        public IStageSelectMapState StageSelectMapState => stageSelectMapState;
        public IHiddenTomConditionRepository HiddenTomConditionRepository => hiddenTomConditionRepository;

        public bool IsSubmit => isSubmit;

        /// <summary>
        /// Subscribers receive the transform of the panel that was entered.
        /// </summary>
        public void EnterStageSelectPanel(Transform transform) => onStageSelectPanelEnter.OnNext(transform);

        public void ExitStageSelectPanel() => onStageSelectPanelExit.OnNext(Unit.Default);

        public void Submit()
        {
            // The flag is set before OnNext, so subscribers that read IsSubmit during the event
            // see true.
            isSubmit = true;
            onSubmit.OnNext(Unit.Default);
        }

        public void Reset()
        {
            // Only the flag is cleared; the subjects and their subscribers are left as they are.
            isSubmit = false;
        }
    }
}
