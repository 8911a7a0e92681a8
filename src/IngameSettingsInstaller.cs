/*
 * Registers the in-game objects with the Zenject container of the scene this installer runs in.
 * The ScriptableObject-style settings assigned in the Inspector are bound as ready-made instances.
 * Two raw settings are first wrapped in new PlayerSettings and SnowBallSettings objects. Every
 * other type is left for the container to construct and inject. Each binding is a single, non-lazy
 * instance, so all consumers in the container share one object and all of them exist as soon as
 * the container is resolved.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// MonoInstaller lets this sit on a GameObject and be listed in a SceneContext or
    /// GameObjectContext, which calls InstallBindings while the container is being built.
    /// </summary>
    public class IngameSettingsInstaller : MonoInstaller
    {
        /// <summary>
        /// Only the wrapped PlayerSettings built from this raw value is bound, so no type can ask
        /// the container for PlayerSettingsRaw itself.
        /// </summary>
        [SerializeField] private PlayerSettingsRaw playerSettingsRaw;
        [SerializeField] private PlayerUnlockActionSettings playerUnlockActionSettings;
        /// <summary>
        /// As with the player settings, this raw value is used only to build the bound
        /// SnowBallSettings.
        /// </summary>
        [SerializeField] private SnowBallSettingsRaw snowBallSettingsRaw;
        /// <summary>
        /// This field and the ones below it are bound with FromInstance, so the exact object set in
        /// the Inspector is what consumers receive; anything that changes its state changes it for
        /// every consumer.
        /// </summary>
        [SerializeField] private HitComboSettings hitComboSettings;
        [SerializeField] private StageScoreSettings stageScoreSettings;
        [SerializeField] private PlayerLifeGaugeSpriteData playerLifeGaugeSpriteData;
        [SerializeField] private PrizeSettings prizeSettings;
        [SerializeField] private PrizeSpawnerSettings prizeSpawnerSettings;
        /// <summary>
        /// The field name differs from its type, but the binding keys on the type
        /// FieldItemPrefabListData, not on the field name.
        /// </summary>
        [SerializeField] private FieldItemPrefabListData itemPrefabListData;
        [SerializeField] private PresentBoxLotTableData presentBoxLotTableData;
        [SerializeField] private PortalSettings portalSettings;
        [SerializeField] private SushiCoinMultiplierSettings sushiCoinMultiplierSettings;
        [SerializeField] private ContinueCoinAmountSettings continueCoinAmountSettings;
        [SerializeField] private PlayerUIColorData playerUIColorData;

        /// <summary>
        /// Bindings only register recipes here, and the container resolves dependencies after all
        /// installers have run. So the order of lines below does not restrict which type may depend
        /// on which.
        /// </summary>
        public override void InstallBindings()
        {
            // The wrapper is built once, during installation, from the Inspector value, and that
            // one object is then handed out.
            var playerSettings = new PlayerSettings(playerSettingsRaw);
            // BindInterfacesAndSelfTo makes the object resolvable both by its class and by every
            // interface it implements. NonLazy makes the container create or inject it at startup
            // instead of on first request.
            Container.BindInterfacesAndSelfTo<PlayerSettings>().FromInstance(playerSettings).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerUnlockActionSettings>().FromInstance(playerUnlockActionSettings).AsSingle().NonLazy();
            var snowBallSettings = new SnowBallSettings(snowBallSettingsRaw);
            Container.BindInterfacesAndSelfTo<SnowBallSettings>().FromInstance(snowBallSettings).AsSingle().NonLazy();
            // Without FromInstance the container constructs the type itself, filling its
            // constructor and [Inject] members from these same bindings.
            Container.BindInterfacesAndSelfTo<MissionDataRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PortalDataRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerLifeGaugeSpriteData>().FromInstance(playerLifeGaugeSpriteData).AsSingle().NonLazy();
            // If a bound type implements Zenject's IInitializable, ITickable or IDisposable,
            // binding its interfaces is what lets the kernel call it, and NonLazy makes sure it
            // exists even if nothing injects it.
            Container.BindInterfacesAndSelfTo<HitCombo>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<HitComboSettings>().FromInstance(hitComboSettings).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageScore>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageScoreSettings>().FromInstance(stageScoreSettings).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PrizeSettings>().FromInstance(prizeSettings).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PrizeSpawnerSettings>().FromInstance(prizeSpawnerSettings).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FieldItemPrefabListData>().FromInstance(itemPrefabListData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PresentBoxLotTableData>().FromInstance(presentBoxLotTableData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PortalSettings>().FromInstance(portalSettings).AsSingle().NonLazy();
            // AsSingle gives one instance per container, so every type that resolves this
            // inventory within the scene shares the same object.
            Container.BindInterfacesAndSelfTo<SharedPlayerFieldItemInventory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SushiCoinMultiplierSettings>().FromInstance(sushiCoinMultiplierSettings).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ContinueCoinAmountSettings>().FromInstance(continueCoinAmountSettings).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerUIColorData>().FromInstance(playerUIColorData).AsSingle().NonLazy();
            // These game flow and event types are all created eagerly. An object that only listens
            // to events is therefore live from startup even if nothing injects it.
            Container.BindInterfacesAndSelfTo<GameStateModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GameSequencer>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerList>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerDamageEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageStartEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageSuccessEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageFailedEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageFailedObserver>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageContinueEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AreaSequenceEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<EnemyList>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<LeaderEnemyCounter>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DefeatEnemyEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PortalConditionUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PortalConditionRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PortalUnlocker>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PortalEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PortalList>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<HitComboUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SweepStateUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageScoreUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageScoreEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PrizeSpawnEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CurrentAreaObject>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AreaConditionRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<InGameTutorialEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DestroyObstacleEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FieldItemPickUpEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CheckPointEnterEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CheckPointWaveSpawner>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FieldItemFactory>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FieldItemSpawner>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FieldItemPrefabRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<FieldItemSpawnHelper>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PresentBoxTableRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GamepadVibrationEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<GiftbugCounter>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SnowBallParameters>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<IngameCommonParameters>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<StageElapsedTimeUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DeathPenaltySpawnTimer>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PostIngameEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<IngameTutorialActionEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<IngameHiddenTomCondition>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PlayerLeaderUpdater>().AsSingle().NonLazy();
            // BindInterfacesTo registers only the interfaces, so this type and the next one cannot
            // be injected by their class name, only through the interfaces they implement.
            Container.BindInterfacesTo<AreaObjectPreloaderRepository>().AsSingle().NonLazy();
            Container.BindInterfacesTo<GearSwitchTictacSoundPlayer>().AsSingle().NonLazy();
            // The mission types are bound in the same way as the rest. Each updater below is a
            // separate single instance that the container builds with its own dependencies.
            Container.BindInterfacesAndSelfTo<MissionConditionRepository>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionSequencer>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CurrentMissionList>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionEvent>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionDefeatAllEnemyUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionDefeatSpecificEnemyUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionSurviveFixedTimeUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionGetFixedComboUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionGetFixedScoreUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionDestroyObjectUpdater>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MissionCollectItemsUpdater>().AsSingle().NonLazy();
            // Any new in-game type needs a line here, or in another installer for this container,
            // before it can be injected. Binding the same type twice with AsSingle would make
            // Zenject report a conflict.
            Container.BindInterfacesAndSelfTo<MissionReachCheckPointUpdater>().AsSingle().NonLazy();
        }
    }
}
