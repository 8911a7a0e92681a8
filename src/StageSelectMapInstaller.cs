/*
 * Registers the objects a stage-select map context needs in its Zenject container. The serialized
 * fields hold data references assigned in the Unity Inspector. InstallBindings first hands those
 * data references to the container as they are. It then registers a set of model, controller and
 * builder classes that Zenject constructs itself, filling their dependencies from these same
 * bindings. Every binding is single and non-lazy, so each type gets one shared instance, and it is
 * created when the container finishes installing rather than on first use.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Because this derives from MonoInstaller, it is a component on a scene object, and its fields
    /// are filled from that component's Inspector values.
    /// </summary>
    public class StageSelectMapInstaller : MonoInstaller
    {
        /// <summary>
        /// Each field is private but serialized, so Unity writes the Inspector value into it; the
        /// `= default` initializer only keeps the compiler from reporting a never-assigned field.
        /// An empty slot stays null, and that null is the value passed to FromInstance below.
        /// </summary>
        [SerializeField]
        MainContainerKeyData mainContainerKeyData = default;

        [SerializeField]
        ScrollViewSettingData scrollViewSettingData = default;

        [SerializeField]
        CursorSettingData cursorSettingData = default;

        [SerializeField]
        StageSelectKeyData stageSelectKeyData = default;

        [SerializeField]
        StageListData stageListData = default;

        [SerializeField]
        WorldMapMenuKeyData worldMapMenuKeyData = default;

        [SerializeField]
        StatusMenuKeyData statusMenuKeyData = default;

        [SerializeField]
        StatusTopButtonsData statusTopButtonsData = default;

        [SerializeField]
        KeyGuideButtonsData keyGuideButtonsData = default;

        [SerializeField]
        ItemIconSpriteMasterData itemIconSpriteMasterData = default;

        [SerializeField]
        EquipmentCategoryPanelsData equipmentCategoryPanelsData = default;

        [SerializeField]
        EquipmentPreviewMasterData equipmentPreviewMasterData = default;

        [SerializeField]
        StageImageMasterData stageImageMasterData = default;

        [SerializeField]
        YesNoDialogUIKeyData yesNoDialogUIKeyData = default;

        [SerializeField]
        ResultKeyData resultKeyData = default;

        [SerializeField]
        StageSelectMapSettingData stageSelectMapSettingData = default;

        /// <summary>
        /// These six option, tips and colour fields are filled the same way and are also bound
        /// unchanged by instance.
        /// </summary>
        [SerializeField]
        OptionKeyData optionKeyData = default;
        [SerializeField]
        OptionButtonsData optionButtonsData = default;
        [SerializeField]
        SoundOptionButtonsData soundOptionButtonsData = default;
        [SerializeField]
        LanguageOptionButtonsData languageOptionButtonsData = default;
        [SerializeField]
        TipsDialogData tipsDialogData = default;
        [SerializeField]
        PlayerUIColorData playerUIColorData = default;

        /// <summary>
        /// Zenject calls this while installing the context; it only records bindings, and the
        /// objects themselves are built or resolved after all installers have run.
        /// </summary>
        public override void InstallBindings()
        {
            // FromInstance reuses the Inspector object instead of creating a new one, and
            // BindInterfacesAndSelfTo exposes it under its own class and under every interface it
            // implements, so any of those requests yields this same object.
            Container.BindInterfacesAndSelfTo<MainContainerKeyData>().FromInstance(mainContainerKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ScrollViewSettingData>().FromInstance(scrollViewSettingData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CursorSettingData>().FromInstance(cursorSettingData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageSelectKeyData>().FromInstance(stageSelectKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageListData>().FromInstance(stageListData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldMapMenuKeyData>().FromInstance(worldMapMenuKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StatusMenuKeyData>().FromInstance(statusMenuKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StatusTopButtonsData>().FromInstance(statusTopButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<KeyGuideButtonsData>().FromInstance(keyGuideButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ItemIconSpriteMasterData>().FromInstance(itemIconSpriteMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EquipmentCategoryPanelsData>().FromInstance(equipmentCategoryPanelsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EquipmentPreviewMasterData>().FromInstance(equipmentPreviewMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageImageMasterData>().FromInstance(stageImageMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<YesNoDialogUIKeyData>().FromInstance(yesNoDialogUIKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ResultKeyData>().FromInstance(resultKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageSelectMapSettingData>().FromInstance(stageSelectMapSettingData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<OptionKeyData>().FromInstance(optionKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<OptionButtonsData>().FromInstance(optionButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundOptionButtonsData>().FromInstance(soundOptionButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LanguageOptionButtonsData>().FromInstance(languageOptionButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TipsDialogData>().FromInstance(tipsDialogData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerUIColorData>().FromInstance(playerUIColorData).AsSingle().NonLazy();
            // From here on there is no FromInstance, so Zenject constructs each class itself and
            // injects what it asks for from this container, including the data objects bound
            // above; a dependency that no reachable binding supplies makes resolution fail.
            Container.BindInterfacesAndSelfTo<StageSelectMapModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SubStageSelectMapModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageSelectMapMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldMapMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageSelectMapOptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TreasureResultModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StatusModel>().AsSingle().NonLazy();
            // The player list, preview generator and state model are bound the same way, so each
            // has one shared instance that every consumer in this container receives.
            Container.BindInterfacesAndSelfTo<StageSelectMapPlayerList>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EquipmentPreviewGenerator>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageSelectMapStateModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldSymbollModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<OptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundOptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ControllerOptionMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LanguageOptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TipsOptionMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SettingOptionMenuModel>().AsSingle().NonLazy();
            // BindInterfacesTo registers these three classes only under their interfaces, not
            // their own class, so a consumer must ask for one of those interfaces; NonLazy still
            // creates each one when installation ends.
            Container.BindInterfacesTo<HiddenSushiCoinPlayerInteractor>().AsSingle().NonLazy();
            Container.BindInterfacesTo<HiddenSushiCoinKeyGuideController>().AsSingle().NonLazy();
            Container.BindInterfacesTo<StageSelectSushiCoinCounterController>().AsSingle().NonLazy();
            // The three builders return to BindInterfacesAndSelfTo, so they can be injected either
            // by class or by interface.
            Container.BindInterfacesAndSelfTo<ControllerOptionContentBuilder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TipsOptionScrollItemBuilder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SettingOptionItemContentBuilder>().AsSingle().NonLazy();
        }

    }
}
