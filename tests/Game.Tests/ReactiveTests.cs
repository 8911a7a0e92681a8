/*
 * Drives reactive game logic on the engine loop: the hit combo and its timer in a scene container
 * that ComboScene builds, and a switch sync group. ComboInstaller binds the combo services with a
 * settings asset of one-second duration. The tests then resolve the updater, the combo and the
 * area and continue events from that one container.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    public class ReactiveTests : EngineTest
    {
        // Binds the combo services as IngameSettingsInstaller does, with a one-second combo.
        private class ComboInstaller : MonoInstaller
        {
            public HitComboSettings Settings;

            public override void InstallBindings()
            {
                Container.BindInterfacesTo<NoAchievements>().AsSingle();
                // NonLazy makes each service when the container installs, so their subscriptions
                // exist before the tests resolve anything.
                Container.BindInterfacesAndSelfTo<HitCombo>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<HitComboSettings>().FromInstance(Settings).AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<StageContinueEvent>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<AreaSequenceEvent>().AsSingle().NonLazy();
                Container.BindInterfacesAndSelfTo<HitComboUpdater>().AsSingle().NonLazy();
            }
        }

        /// <summary>
        /// Each method does nothing, so combo and stage calls reach no achievement code.
        /// </summary>
        private class NoAchievements : IAchievementContentsUnlocker
        {
            public void UnlockStageSuccessAchievements(int world, int stage) { }
            public void UnlockGetItemAchievements(ItemID itemID) { }
            public void UnlockEquipAbilityAchievements() { }
            public void UnlockSecretMissionAchievements(IEnumerable<string> completedSecretMissions) { }
            public void UnlockComboAchievements(int comboCount) { }
            public void UnlockSnowballWrapAchievement(int wrapCount) { }
            public void UnlockHiddenTomAchievements() { }
        }

        private static DiContainer ComboScene()
        {
            var settings = ScriptableObject.CreateInstance<HitComboSettings>();
            Serialized.Set(settings, "duration", 1f);
            Serialized.Set(settings, "specificComboCountForJignle", 5);
            var contextObject = new GameObject("SceneContext");
            contextObject.AddComponent<ComboInstaller>().Settings = settings;
            // The object is active, so adding SceneContext runs ComboInstaller here.
            return contextObject.AddComponent<SceneContext>().Container;
        }

        [Fact]
        public void TheComboDropsToZeroWhenItsTimerRunsOut()
        {
            var container = ComboScene();
            var updater = container.Resolve<IHitComboUpdater>();
            var combo = container.Resolve<IHitCombo>();
            var finished = 0;
            updater.OnComboTimerFinished.Subscribe(_ => finished++);

            updater.AddCombo();
            updater.AddCombo();
            updater.AddCombo();
            // The one-second timer has not run out after 58 frames but has after 62. Three combos
            // stay under the count of five set above.
            Frames(58);
            Assert.Equal(3, combo.Count.Value);
            Assert.Equal(0, finished);

            Frames(4);
            Assert.Equal(0, combo.Count.Value);
            // MaxCount keeps the peak after Count drops to zero.
            Assert.Equal(3, combo.MaxCount.Value);
            Assert.Equal(1, finished);
        }

        [Fact]
        public void OnlyAContinuedAreaStartResetsTheComboAndItsTimer()
        {
            var container = ComboScene();
            var updater = container.Resolve<IHitComboUpdater>();
            var combo = container.Resolve<IHitCombo>();
            var areaEvent = container.Resolve<AreaSequenceEvent>();
            var continueEvent = container.Resolve<StageContinueEvent>();
            var finished = 0;
            updater.OnComboTimerFinished.Subscribe(_ => finished++);
            updater.AddCombo();
            updater.AddCombo();

            // Without the continue flag, an area start leaves the count at 2.
            areaEvent.NotifyAreaStarted();
            Assert.Equal(2, combo.Count.Value);

            continueEvent.SetIsContinue(true);
            areaEvent.NotifyAreaStarted();
            Assert.Equal(0, combo.Count.Value);
            // Ninety frames outlast the one-second duration, yet no finish fires, so the continued
            // area start reset the timer as well.
            Frames(90);
            Assert.Equal(0, finished);
        }

        [Fact]
        public void ASyncGroupStopsMirroringSwitchesOnceDestroyed()
        {
            var first = new GameObject("First").AddComponent<SwitchGimmickBase>();
            var second = new GameObject("Second").AddComponent<SwitchGimmickBase>();
            var group = new GameObject("Group").AddComponent<SwitchGimmickSyncGroup>();
            Serialized.Set(group, "switches", new[] { first, second });
            // One frame runs the group's start-up before any switch changes.
            Frames(1);

            first.SetIsSwitchOn(true);
            Assert.True(second.IsSwitchOn);
            Assert.True(group.IsSwitchOn);

            Object.Destroy(group.gameObject);
            // After the destroy and a frame, turning the first switch off no longer reaches the
            // second.
            Frames(1);
            first.SetIsSwitchOn(false);
            Assert.True(second.IsSwitchOn);
        }
    }
}
