/*
 * Registers the objects a title-screen context needs in its Zenject container. Serialized fields
 * carry data references set in the Unity Inspector, and InstallBindings hands each of them to the
 * container unchanged. It then registers tutorial, pause, title, file-select, option, world-map,
 * collection and difficulty classes for Zenject to construct, with their dependencies resolved
 * from these same bindings. Every binding uses BindInterfacesAndSelfTo with AsSingle and NonLazy,
 * so each type is reachable by class and by interface, has one instance per container and is
 * created once installation finishes. Many of the data types and option models are the same ones
 * StageSelectMapInstaller binds.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// As a MonoInstaller this is a component, and its field values come from the scene object it
    /// sits on.
    /// </summary>
    public class TitleInstaller : MonoInstaller
    {
        /// <summary>
        /// Serialized private fields take their value from the Inspector; the `= default`
        /// initializer only silences the compiler's never-assigned check. A slot left empty remains
        /// null and is passed on as null by the matching FromInstance call.
        /// </summary>
        [SerializeField]
        MainContainerKeyData mainContainerKeyData = default;

        [SerializeField]
        ScrollViewSettingData scrollViewSettingData = default;
        [SerializeField]
        CursorSettingData cursorSettingData = default;

        [SerializeField]
        TitleMenuKeyData titleMenuKeyData = default;

        [SerializeField]
        TitleMenuButtonsData titleMenuButtonsData = default;

        [SerializeField]
        FileSelectKeyData fileSelectKeyData = default;

        [SerializeField]
        FileSelectButtonsData fileSelectButtonsData = default;

        [SerializeField]
        FileSelectDialogButtonsData fileSelectDialogButtonsData = default;

        [SerializeField]
        OptionKeyData optionKeyData = default;

        [SerializeField]
        OptionButtonsData optionButtonsData = default;

        [SerializeField]
        SoundOptionButtonsData soundOptionButtonsData = default;

        /// <summary>
        /// The stage-select, world, stage list and world-map fields let title-screen classes read
        /// the same kind of data the stage-select installer supplies.
        /// </summary>
        [SerializeField]
        StageSelectKeyData stageSelectKeyData = default;

        [SerializeField]
        WorldMasterData worldMasterData = default;

        [SerializeField]
        StageListData stageListData = default;

        [SerializeField]
        ModelViewerMasterData modelViewerMasterData = default;

        [SerializeField]
        WorldMapMenuKeyData worldMapMenuKeyData = default;

        [SerializeField]
        StatusMenuKeyData statusMenuKeyData = default;

        [SerializeField]
        StatusTopButtonsData statusTopButtonsData = default;

        [SerializeField]
        KeyGuideButtonsData keyGuideButtonsData = default;

        /// <summary>
        /// The collection fields feed the movie, sound, sound-effect and picture collection models
        /// bound further down.
        /// </summary>
        [SerializeField]
        CollectionKeyData collectionKeyData = default;

        [SerializeField]
        MovieMasterData movieMasterData = default;

        [SerializeField]
        SoundCollectionMasterData soundCollectionMasterData = default;

        [SerializeField]
        SoundEffectGroupNamesMasterData soundEffectGroupNamesMasterData = default;

        [SerializeField]
        CollectionCategoryButtonsData collectionCategoryButtonsData = default;

        [SerializeField]
        LanguageOptionButtonsData languageOptionButtonsData = default;

        [SerializeField]
        YesNoDialogUIKeyData yesNoDialogUIKeyData = default;

        [SerializeField]
        ModelPreviewMasterData modelPreviewMasterData = default;

        [SerializeField]
        PictureCollectionMasterData pictureCollectionMasterData = default;

        [SerializeField]
        StageImageMasterData stageImageMasterData = default;

        [SerializeField]
        ResultKeyData resultKeyData = default;

        [SerializeField]
        ItemIconSpriteMasterData itemIconSpriteMasterData = default;

        [SerializeField]
        TipsDialogData tipsDialogData = default;

        /// <summary>
        /// The tutorial and in-game key fields serve the tutorial and pause classes bound at the
        /// start of the constructed group.
        /// </summary>
        [SerializeField]
        TutorialKeyData tutorialKeyData = default;

        [SerializeField]
        InGameKeyData inGameKeyData = default;
        [SerializeField]
        DifficultyMenuItemData difficultyMenuItemData = default;

        /// <summary>
        /// Zenject calls this once while the context installs; each line records a binding, and
        /// every object is produced only after all installers have been run.
        /// </summary>
        public override void InstallBindings()
        {
            // FromInstance makes the container hand out the Inspector object itself rather than
            // build one, and BindInterfacesAndSelfTo registers it under its class and each
            // interface it implements, so all of those requests return the same reference.
            Container.BindInterfacesAndSelfTo<MainContainerKeyData>().FromInstance(mainContainerKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ScrollViewSettingData>().FromInstance(scrollViewSettingData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CursorSettingData>().FromInstance(cursorSettingData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TitleMenuKeyData>().FromInstance(titleMenuKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TitleMenuButtonsData>().FromInstance(titleMenuButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FileSelectKeyData>().FromInstance(fileSelectKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FileSelectButtonsData>().FromInstance(fileSelectButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FileSelectDialogButtonsData>().FromInstance(fileSelectDialogButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<OptionKeyData>().FromInstance(optionKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<OptionButtonsData>().FromInstance(optionButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundOptionButtonsData>().FromInstance(soundOptionButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LanguageOptionButtonsData>().FromInstance(languageOptionButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageSelectKeyData>().FromInstance(stageSelectKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldMasterData>().FromInstance(worldMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageListData>().FromInstance(stageListData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ModelViewerMasterData>().FromInstance(modelViewerMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldMapMenuKeyData>().FromInstance(worldMapMenuKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StatusMenuKeyData>().FromInstance(statusMenuKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StatusTopButtonsData>().FromInstance(statusTopButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<KeyGuideButtonsData>().FromInstance(keyGuideButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CollectionKeyData>().FromInstance(collectionKeyData).AsSingle().NonLazy();
            // Here the button data is bound before the movie and sound data, the reverse of their
            // field order; Zenject matches bindings by type, so the order of these lines does not
            // decide what is injected.
            Container.BindInterfacesAndSelfTo<CollectionCategoryButtonsData>().FromInstance(collectionCategoryButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MovieMasterData>().FromInstance(movieMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundEffectGroupNamesMasterData>().FromInstance(soundEffectGroupNamesMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundCollectionMasterData>().FromInstance(soundCollectionMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<YesNoDialogUIKeyData>().FromInstance(yesNoDialogUIKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ModelPreviewMasterData>().FromInstance(modelPreviewMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PictureCollectionMasterData>().FromInstance(pictureCollectionMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageImageMasterData>().FromInstance(stageImageMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ResultKeyData>().FromInstance(resultKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ItemIconSpriteMasterData>().FromInstance(itemIconSpriteMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TipsDialogData>().FromInstance(tipsDialogData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TutorialKeyData>().FromInstance(tutorialKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InGameKeyData>().FromInstance(inGameKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DifficultyMenuItemData>().FromInstance(difficultyMenuItemData).AsSingle().NonLazy();
            // From this point Zenject constructs each class itself and fills its injected members
            // from this container, so any type one of these asks for must be bound here or in a
            // parent container, or resolution fails.
            Container.BindInterfacesAndSelfTo<IngameTutorialActionEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InGameTutorialEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SlowMotionEffector>().AsSingle().NonLazy();
            // The pause event and slow-motion effector share one instance each, so every class
            // that injects them receives the same object.
            Container.BindInterfacesAndSelfTo<PauseEvent>().AsSingle().NonLazy();
            // The tutorial model and its tips dialog model come next, ahead of the title and
            // file-select models, and are bound with the same single non-lazy settings.
            Container.BindInterfacesAndSelfTo<TutorialModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TutorialTipsDialogModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TitleModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TitleSubMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FileSelectModel>().AsSingle().NonLazy();
            // This option model group matches the one in StageSelectMapInstaller; AsSingle gives
            // one instance per container, so whether the two scenes share an instance depends on
            // which container each installer is attached to.
            Container.BindInterfacesAndSelfTo<OptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundOptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ControllerOptionMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LanguageOptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TipsOptionMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SettingOptionMenuModel>().AsSingle().NonLazy();
            // The stage-select, treasure and world-map models are bound here too, so title-screen
            // classes can be given them without the stage-select installer running.
            Container.BindInterfacesAndSelfTo<StageSelectMapModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TreasureCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldMapMenuModel>().AsSingle().NonLazy();
            // The collection models, including the picture list and expand models, each get a
            // single instance that the collection screens share.
            Container.BindInterfacesAndSelfTo<CollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MovieCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundEffectCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PictureCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PictureCollectionListModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PictureCollectionExpandModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CollectionListModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TreasureResultModel>().AsSingle().NonLazy();
            // The difficulty menu model is the only consumer shown here for the difficulty menu
            // item data bound from its field.
            Container.BindInterfacesAndSelfTo<DifficultyMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageSelectMapOptionModel>().AsSingle().NonLazy();
            // The preview generator and the four builders are constructed like the models and can
            // be injected by class or by interface.
            Container.BindInterfacesAndSelfTo<ModelPreviewGenerator>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CollectionListItemContentBuilder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ControllerOptionContentBuilder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SettingOptionItemContentBuilder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TipsOptionScrollItemBuilder>().AsSingle().NonLazy();
        }
    }
}
