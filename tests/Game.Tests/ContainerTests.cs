/*
 * Checks how a scene container sits under the project container. The first test builds the project
 * context with Boot.Build, fills a FirstDifficultyInstaller's serialized fields, and shows that
 * its binding resolves in the scene, that a project instance is reached through the scene, and
 * that the scene binding stays out of the project. The second shows that a scene object whose
 * dependency nobody bound makes the context's run fail with a message naming both types.
 */
using System;
using Gardador.SBW.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using Zenject;

namespace Gardador.SBW.Tests
{
    public class ContainerTests : EngineTest
    {
        [Fact]
        public void ASceneInstallerInstallsUnderTheProjectContextTheHostBuilds()
        {
            Boot.Build(Wiring.InputActions);
            DiContainer project = ProjectContext.Instance.Container;
            Scenes.Create("FirstDifficulty", LoadSceneMode.Single);
            var contextObject = new GameObject("SceneContext");
            var installer = contextObject.AddComponent<FirstDifficultyInstaller>();
            var keys = ScriptableObject.CreateInstance<MainContainerKeyData>();
            Serialized.Set(keys, "mainPageContainerKey", "MainPageContainer");
            Serialized.Set(installer, "mainContainerKeyData", keys);
            Serialized.Set(installer, "scrollViewSettingData", ScriptableObject.CreateInstance<ScrollViewSettingData>());
            Serialized.Set(installer, "difficultyMenuItemData", ScriptableObject.CreateInstance<DifficultyMenuItemData>());

            // The object is active, so adding SceneContext runs it with its installer here; the
            // fields set above are already in place by then.
            DiContainer scene = contextObject.AddComponent<SceneContext>().Container;

            Assert.Equal("MainPageContainer", scene.Resolve<IDifficultyMenuModel>().MainPageContainerKey);
            Assert.Same(project.Resolve<SystemOptionSettings>(), scene.Resolve<ISystemOptionSettings>());
            Assert.Throws<ZenjectException>(() => project.Resolve<IDifficultyMenuModel>());
        }

        [Fact]
        public void ASceneObjectWhoseDependencyNobodyBoundFailsNamingIt()
        {
            new GameObject("CoinCounter").AddComponent<StageSelectSushiCoinCounterPresenter>();
            var contextObject = new GameObject("SceneContext");
            // Kept inactive so adding SceneContext does not start it; Run is called by hand below,
            // inside Assert.Throws.
            contextObject.SetActive(false);
            var sceneContext = contextObject.AddComponent<SceneContext>();

            var exception = Assert.Throws<ZenjectException>(() => sceneContext.Run());

            Assert.Contains("IStageSelectSushiCoinCounterObserver", exception.Message);
            Assert.Contains("StageSelectSushiCoinCounterPresenter", exception.Message);
        }
    }
}
