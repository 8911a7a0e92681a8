/*
 * Moves the game between scenes loaded through Addressables. A transition covers the screen with a
 * fade or iris, unloads the additive scenes loaded earlier, loads the new scenes, and uncovers the
 * screen. LoadSceneAsync finds the scene's entry component, activates the scene if asked, and
 * calls OnLoaded. Additive scenes are tracked in a list and in a dictionary of load results, so
 * unloading goes back through Addressables; a Single load clears both. IsTransitioning is set at
 * the start of a transition and cleared after the fade-in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Gardador;
using UnityEngine;
using UnityEngine.SceneManagement;
using Cysharp.Threading.Tasks;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.ResourceProviders;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲームフローを担当するサービス
    /// </summary>
    public class GameFlowService : IGameFlowService
    {
        [Inject]
        private readonly IScreenService screenService;

        [Inject]
        private readonly IDynamicResolutionService dynamicResolutionService;

        [Inject]
        private readonly IVoiceLocalizeSettings voiceLocalizeSettings;

        public bool IsTransitioning { get; private set; }
        public IGameBaseScene GameBaseScene { get; private set; }

        /// <summary>
        /// Additive scenes in load order; UnloadAddtiveScenesAsync walks it from the end.
        /// </summary>
        private readonly List<Scene> loadedAddtiveScenes = new();

        /// <summary>
        /// What Addressables handed back for each additive load, so the unload releases its handle.
        /// </summary>
        private readonly Dictionary<Scene, SceneInstance> addtiveSceneInstances = new();

        public void RegistGameBaseScene(IGameBaseScene gameBaseScene)
        {
            GameBaseScene = gameBaseScene;
        }

        /// <summary>
        /// The first name loads in Single mode, replacing every open scene, and the rest are added
        /// on top. For example, {map, title} loads map alone, then title additively. An empty array
        /// loads nothing and returns an empty array after both fades.
        /// </summary>
        public async UniTask<T[]> TransitionAsync<T>(string[] sceneNames, FadeType fadeType = FadeType.Normal, CancellationToken cancellationToken = default) where T : IGameFlowScene
        {
            cancellationToken.ThrowIfCancellationRequested();
            IsTransitioning = true;

            // フェードアウト
            await FadeOutAsync(fadeType, cancellationToken);

            // アンロード
            await UnloadAddtiveScenesAsync(cancellationToken);

            // 読み込み
            var list = new List<T>();
            foreach (var name in sceneNames)
            {
                var loadMode = list.Count == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive;
                list.Add(await LoadSceneAsync<T>(name, loadMode, cancellationToken));
            }

            // フェードイン
            await FadeInAsync(fadeType, cancellationToken);
            IsTransitioning = false;

            return list.ToArray();
        }

        public async UniTask<T[]> TransitionAsync<T>(string sceneName, FadeType fadeType = FadeType.Normal, CancellationToken cancellationToken = default) where T : IGameFlowScene
        {
            return await TransitionAsync<T>(new string[] { sceneName }, fadeType, cancellationToken);
        }

        public async UniTask<T> LoadSceneAsync<T>(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Additive, CancellationToken cancellationToken = default) where T : IGameFlowScene
        {
            cancellationToken.ThrowIfCancellationRequested();

            var stopWatch = System.Diagnostics.Stopwatch.StartNew();

            // With activateOnLoad true, the scene's objects are live once the await ends, so its
            // root objects can be searched right away.
            var operation = await Addressables.LoadSceneAsync(sceneName, loadMode, activateOnLoad: true, priority: 100).WithCancellation(cancellationToken);
            var scene = operation.Scene;

            // Only root objects are searched, so a T on a child object is not found, and default
            // (null) is returned when no root has one.
            var gameFlowScene = GetGameFlowScene<T>(scene.GetRootGameObjects());

            switch (loadMode)
            {
                // A Single load replaces all other scenes, so the additive bookkeeping is reset.
                // The Single scene itself is never tracked, so UnloadAddtiveScenesAsync leaves it
                // alone.
                case LoadSceneMode.Single:
                    loadedAddtiveScenes.Clear();
                    addtiveSceneInstances.Clear();
                    break;
                case LoadSceneMode.Additive:
                    loadedAddtiveScenes.Add(scene);
                    addtiveSceneInstances[scene] = operation;
                    break;
            }

            // Only a scene whose entry component reports IsActiveScene becomes the active scene.
            // The active scene is where new objects are created and whose lighting settings apply.
            if (gameFlowScene != null && gameFlowScene.IsActiveScene)
            {
                SceneManager.SetActiveScene(scene);
            }

            // OnLoaded runs after SetActiveScene, so the callback already sees its scene active.
            gameFlowScene?.OnLoaded(scene);

            stopWatch.Stop();

            return gameFlowScene;
        }

        public async UniTask UnloadSceneAsync(string sceneName, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // The name is looked up among the loaded scenes; a name that matches none returns
            // without error.
            var scene = SceneManager.GetSceneByName(sceneName);
            if (!scene.IsValid())
            {
                return;
            }

            loadedAddtiveScenes.Remove(scene);

            // A scene loaded here through Addressables is unloaded through it, which releases its
            // load handle.
            if (addtiveSceneInstances.Remove(scene, out var sceneInstance))
            {
                await Addressables.UnloadSceneAsync(sceneInstance).WithCancellation(cancellationToken);
                return;
            }

            // Scenes not recorded from an additive load here are unloaded directly through
            // SceneManager.
            await SceneManager.UnloadSceneAsync(scene).WithCancellation(cancellationToken);
        }

        public async UniTask UnloadAddtiveScenesAsync(CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Iterates a copy because UnloadSceneAsync removes entries from the list, and goes
            // from the end so the most recently added scene unloads first.
            var unloadScenes = new List<Scene>(loadedAddtiveScenes);
            for (int i = unloadScenes.Count - 1; 0 <= i; --i)
            {
                await UnloadSceneAsync(unloadScenes[i].name, cancellationToken);
            }
        }

        private async UniTask FadeInAsync(FadeType fadeType, CancellationToken cancellationToken = default)
        {
            // Any FadeType other than Normal or IrisShot skips the reveal step; FadeOutAsync below
            // does the same for covering.
            switch (fadeType)
            {
                case FadeType.Normal:
                    await screenService.Fade.FadeInAsync(cancellationToken);
                    break;
                case FadeType.IrisShot:
                    await screenService.IrisShot.IrisInAsync(cancellationToken);
                    break;
             }
        }

        private async UniTask FadeOutAsync(FadeType fadeType, CancellationToken cancellationToken = default)
        {
            switch (fadeType)
            {
                case FadeType.Normal:
                    await screenService.Fade.FadeOutAsync(cancellationToken);
                    break;
                case FadeType.IrisShot:
                    await screenService.IrisShot.IrisOutAsync(cancellationToken);
                    break;
            }
        }

        private T GetGameFlowScene<T>(GameObject[] gameObjects) where T : IGameFlowScene
        {
            T scene = default;
            // The loop stops at the first root object that has a T, in the scene's root order.
            foreach (var gameObject in gameObjects)
            {
                scene = gameObject.GetComponent<T>();
                if (scene != null)
                {
                    break;
                }
            }

            return scene;
        }

        private static string ToOutputSceneName(string sceneName)
        {
            return sceneName;
        }

        private static class Logger
        {
            /// <summary>
            /// Calls are dropped, argument evaluation included, in builds where neither
            /// DEVELOPMENT_BUILD nor UNITY_EDITOR is defined.
            /// </summary>
            [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
            public static void Log(string message, UnityEngine.Object context = null)
            {
                UnityEngine.Debug.Log($"<color=orange>■</color> [GameFlow] {message}", context);
            }

            [Conditional("DEVELOPMENT_BUILD"), Conditional("UNITY_EDITOR")]
            public static void LogWarning(string message, UnityEngine.Object context = null)
            {
                UnityEngine.Debug.LogWarning($"<color=orange>■</color> [GameFlow] {message}", context);
            }
        }
    }
}
