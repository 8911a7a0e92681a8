/*
 * Injected model behind the title screen. It gathers container and view keys, menu button data and
 * reset observables from other models, and exposes them to title screen code such as
 * TitlePresenter. It also tracks the selected menu button index and passes the first assigned
 * player input to the option, file select and collection models. Beyond that, it starts the title
 * BGM and prepares the stage select map from save data.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    public class TitleModel : ITitleModelSetter, ITitleModel
    {
        //- title menu外で使うやつ
        [Inject] private IMainContainerKeyData mainContainerKeyData;

        //- title menu内で使うやつ
        [Inject] private ITitleMenuKeyData titleMenuKeyData;
        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public string TitlePageContainerKey => titleMenuKeyData.TitlePageContainerKey;
        public string TitleLogoKey => titleMenuKeyData.TitleLogoKey;

        //- 受け渡し用
        [Inject] private ITitleMenuButtonsData titleMenuButtonsData;
        [Inject] private IFileSelectModelSetter fileSelectModel;
        [Inject] private ICollectionKeyData collectionKeyData;
        [Inject] private ITitleSubMenuModel titleSubMenuModel;
        [Inject] private IOptionModelSetter optionModel;
        [Inject] private ICollectionModelSetter collectionModel;
        [Inject] private IDemoMovieModelSetter demoMovieModel;
        [Inject] private ISelectedStageModelSetter selectedStageModel;
        [Inject] private ISaveLoadEventSetter saveLoadEvent;
        [Inject] private IPlayerInputAssigner inputAssigner;
        [Inject] private IScreenService screenService;
        public string FileSelectMenuViewKey => fileSelectModel.FileSelectKeyData.FileSelectMenuViewKey;
        public string TopOptionViewKey => optionModel.OptionKeyData.TopOptionViewKey;
        public string TitleMenuViewKey => titleMenuKeyData.TitleMenuViewKey;
        public string DifficultyMenuViewKey => titleMenuKeyData.DifficultyMenuViewKey;
        public IObservable<Unit> OnResetButtonList => titleSubMenuModel.OnResetTitleMenuButtonList;
        public IObservable<Unit> OnResetCursor => titleSubMenuModel.OnResetTitleMenuCursor;
        public ICollectionKeyData CollectionKeyData => collectionKeyData;
        /// <summary>
        /// Each read asks the input assigner again for its first assigned input, so the value
        /// reflects the assignment at that moment.
        /// </summary>
        public PlayerInput PlayerInput => inputAssigner.GetFirstAssignedInput().Input;
        public IReadOnlyList<TitleMenuButtonType> ShowTitleMenuButtonTypeList
            => titleMenuButtonsData.ShowTitleMenuButtonTypeList;
        public int SelectButtonIndex => selectButtonIndex;
        public IDemoMovieModelSetter DemoMovieModel => demoMovieModel;
        public ISaveLoadEventSetter SaveLoadEvent => saveLoadEvent;
        /// <summary>
        /// Plain stored index with no range check; it starts at 0 and changes only through
        /// SetSelectButtonIndex.
        /// </summary>
        int selectButtonIndex = 0;
        public void SetSelectButtonIndex(int value) =>
            selectButtonIndex = value;

        /// <summary>
        /// Each of the three models receives the player input as PlayerInput reads it at call time.
        /// </summary>
        public void SetPlayerInput()
        {
            optionModel.InitInputActionMapSwitcher(PlayerInput);
            fileSelectModel.SetInputActionMapSwitcher(PlayerInput);
            collectionModel.SetPlayerInput(PlayerInput);
        }

        public void PlayBGM() =>
            BGMPlayer.Instance.Play(titleMenuKeyData.BGMPlaylistName);

        public string FindButtonLabelEntryKey(TitleMenuButtonType type) =>
            titleMenuButtonsData.FindLabelEntryKey(type);
        public string FindButtonDescriptionText(TitleMenuButtonType type) =>
            titleMenuButtonsData.FindDescriptionText(type);

        //- Buttonによって呼ばれる関数

        /// <summary> StageSelectMap以下のScreenに遷移する用のMethod</summary>
        public void LoadStageSelectMapScene()
        {
            // The save data yields a pair whose first item is the world, as the SetWorld call
            // below shows. Both items are passed on as the selected stage.
            var stage = selectedStageModel.CalculateStageAtSaveData();
            selectedStageModel.SelectedStage(stage.Item1, stage.Item2);

            // SaveDataからシームレスにStageに遷移するためにShowする
            selectedStageModel.ShowStageSelectMapUI(true);

            // シームレスにするためStageSelectMapのworldCamVCAnimationTriggerを発火させると
            // world3を呼び出す時にスキップしてしまうため、あらかじめWorldCamの値をよいセッティングにしておく
            screenService.Loading.ScreenSetter.SetWorld(stage.Item1);
        }
    }
}
