/*
 * Registers the in-game UI dependencies with a Zenject container. Data objects assigned in the
 * Inspector are bound as ready-made instances. A larger set of models and content builders are
 * bound as singletons that the container builds itself. Every binding is NonLazy, so each entry is
 * resolved when the container starts rather than on first request, and a model whose dependencies
 * cannot be satisfied fails at scene start. The container creates the models, so their injected
 * dependencies can come from the data instances bound here or from any other binding visible to
 * this container.
 */
using Zenject;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Modal;

namespace Gardador.SBW
{
    /// <summary>
    /// As a MonoInstaller, this component sits on a Zenject context in the scene, and that context
    /// calls InstallBindings while it builds its container.
    /// </summary>
    public class IngameUIInstaller : MonoInstaller
    {
        /// <summary>
        /// Each field holds one data object assigned in the Inspector; the binding below hands out
        /// this exact object, so whatever is assigned here is what every consumer receives.
        /// </summary>
        [SerializeField] private MainContainerKeyData mainContainerKeyData;
        [SerializeField] private ScrollViewSettingData scrollViewSettingData;
        [SerializeField] private CursorSettingData cursorSettingData;
        [SerializeField] private OptionKeyData optionKeyData;
        [SerializeField] private OptionButtonsData optionButtonsData;
        [SerializeField] private SoundOptionButtonsData soundOptionButtonsData;
        [SerializeField] private LanguageOptionButtonsData languageOptionButtonsData;
        [SerializeField] private ResultKeyData resultKeyData;
        [SerializeField] private GameOverKeyData gameOverKeyData;
        [SerializeField] private GameOverButtonsData gameOverButtonsData;
        /// <summary>
        /// A second object of the same type as gameOverButtonsData; only the binding ids below tell
        /// the two apart.
        /// </summary>
        [SerializeField] private GameOverButtonsData gameOverRetryButtonsData;
        [SerializeField] private InGameKeyData inGameKeyData;
        [SerializeField] private ComboCounterKeyData comboCounterKeyData;
        [SerializeField] private ScoreKeyData scoreKeyData;
        [SerializeField] private TutorialKeyData tutorialKeyData;
        [SerializeField] private MessageWindowData messageWindowData;
        [SerializeField] private WorldMasterData worldMasterData;
        [SerializeField] private StageMapMasterData stageMapMasterData;
        [SerializeField] private KeyGuideButtonsData keyGuideButtonsData;
        [SerializeField] private SkipMasterData skipMasterData;
        [SerializeField] private MissionKeyData missionKeyData;
        [SerializeField] private CollectionKeyData collectionKeyData;
        [SerializeField] private MovieMasterData movieMasterData;
        [SerializeField] private PortalOpenMessageData portalOpenMessageKeyData;
        [SerializeField] private ScoreGaugeColorMasterData scoreGaugeColorMasterData;
        [SerializeField] private ItemIconSpriteMasterData itemIconSpriteMasterData;
        [SerializeField] private EnemyMasterData enemyMasterData;
        [SerializeField] private YesNoDialogUIKeyData yesNoDialogUIKeyData;
        [SerializeField] private TipsDialogData tipsDialogData;
        [SerializeField] private LifeGaugePreviewMasterData lifeGaugePreviewMasterData;
        /// <summary>
        /// This method only registers bindings and creates nothing itself; Zenject instantiates and
        /// resolves the NonLazy entries after installation finishes.
        /// </summary>
        public override void InstallBindings()
        {
            // BindInterfacesAndSelfTo exposes the instance under its concrete type and under every
            // interface it implements, so consumers may ask for either. AsSingle keeps one shared
            // instance of that type in this container.
            Container.BindInterfacesAndSelfTo<MainContainerKeyData>().FromInstance(mainContainerKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ScrollViewSettingData>().FromInstance(scrollViewSettingData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CursorSettingData>().FromInstance(cursorSettingData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<OptionKeyData>().FromInstance(optionKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<OptionButtonsData>().FromInstance(optionButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundOptionButtonsData>().FromInstance(soundOptionButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LanguageOptionButtonsData>().FromInstance(languageOptionButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ResultKeyData>().FromInstance(resultKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GameOverKeyData>().FromInstance(gameOverKeyData).AsSingle().NonLazy();
            // The two game-over button sets share a type, so binding both without ids would be
            // ambiguous. They are bound only to IGameOverButtonsData under the ids Continue and
            // Retry, and a consumer must request one by id, for example [Inject(Id = "Retry")], or
            // resolution fails.
            Container.Bind<IGameOverButtonsData>().WithId("Continue").FromInstance(gameOverButtonsData).NonLazy();
            Container.Bind<IGameOverButtonsData>().WithId("Retry").FromInstance(gameOverRetryButtonsData).NonLazy();
            Container.BindInterfacesAndSelfTo<InGameKeyData>().FromInstance(inGameKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ComboCounterKeyData>().FromInstance(comboCounterKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ScoreKeyData>().FromInstance(scoreKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TutorialKeyData>().FromInstance(tutorialKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MessageWindowData>().FromInstance(messageWindowData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<WorldMasterData>().FromInstance(worldMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<KeyGuideButtonsData>().FromInstance(keyGuideButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SkipMasterData>().FromInstance(skipMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionKeyData>().FromInstance(missionKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CollectionKeyData>().FromInstance(collectionKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MovieMasterData>().FromInstance(movieMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PortalOpenMessageData>().FromInstance(portalOpenMessageKeyData).AsSingle().NonLazy();
            // Binding order here does not limit which objects can depend on which, because
            // resolution happens after all bindings are registered; stageMapMasterData is bound
            // here even though its field is declared earlier.
            Container.BindInterfacesAndSelfTo<StageMapMasterData>().FromInstance(stageMapMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ScoreGaugeColorMasterData>().FromInstance(scoreGaugeColorMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ItemIconSpriteMasterData>().FromInstance(itemIconSpriteMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EnemyMasterData>().FromInstance(enemyMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<YesNoDialogUIKeyData>().FromInstance(yesNoDialogUIKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TipsDialogData>().FromInstance(tipsDialogData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LifeGaugePreviewMasterData>().FromInstance(lifeGaugePreviewMasterData).AsSingle().NonLazy();

            // From here on no instance is supplied: the container constructs each model once and
            // fills its constructor and [Inject] members from this container. Because of NonLazy,
            // that happens at startup even if nothing requests the model.
            Container.BindInterfacesAndSelfTo<InGameModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerLifeGaugeModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TutorialTipsDialogModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<OptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InGameOptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundOptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ControllerOptionMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LanguageOptionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TipsOptionMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SettingOptionMenuModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ResultModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TreasureResultModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GameOverModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InGameStageSelectMapModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MovieCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SkipModel>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<MissionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionNotificationModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PortalOpenMessageModel>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<InGameMissionGuidMessageModel>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<TutorialModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageMapModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<BossLifeGaugeModel>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<PortalKeyCounterModel>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<StageSelectMapOptionModel>().AsSingle().NonLazy();
			// The content builders and the preview generator follow the same pattern as the
			// models: one instance each, created eagerly.
			Container.BindInterfacesAndSelfTo<ControllerOptionContentBuilder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SettingOptionItemContentBuilder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<TipsOptionScrollItemBuilder>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LifeGaugePreviewGenerator>().AsSingle().NonLazy();
        }
    }
}
