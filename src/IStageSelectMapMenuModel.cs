/*
 * Read side of the stage select map menu: observables for entering or leaving a stage select panel
 * and for submit, the related models, repositories and master data it hands out, and page and view
 * keys.
 */
using System;
using UniRx;

namespace Gardador.SBW
{

    public interface IStageSelectMapMenuModel
    {
        /// <summary>
        /// Emits a Transform, the same type EnterStageSelectPanel takes.
        /// </summary>
        IObservable<UnityEngine.Transform> OnStageSelectPanelEnter { get; }
        IObservable<Unit> OnStageSelectPanelExit { get; }
        IObservable<Unit> OnSubmit { get; }
        IStageSelectMapModel StageSelectMapModel { get; }
        ISelectedStageModelSetter SelectedStageModel { get; }
        IWorldMapMenuModelSetter WorldMapMenuModel { get; }
        IStageSelectMapOptionModel OptionModel { get; }
        IStageConditionRepository StageConditionRepository { get; }
        IStageImageMasterData StageImageMasterData { get;  }
        IStatusModel StatusModel { get; }
        IItemPlacementResolver ItemPlacementResolver { get; }
        IStageSelectMapState StageSelectMapState { get; }
        IHiddenTomConditionRepository HiddenTomConditionRepository { get; }
        string MainPageContainerKey { get; }
        string StageSelectMapPageContainerKey { get; }
        string SubStageSelectViewKey { get; }
        string StatusViewKey { get; }
        string WorldMapMenuKey { get; }
        string OptionViewKey { get; }
        /// <summary>
        /// A flag next to the OnSubmit stream, for code that checks state instead of subscribing.
        /// </summary>
        bool IsSubmit { get; }
    }

}
