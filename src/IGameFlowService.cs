/*
 * Contract for scene flow: registering the base scene, switching to other scenes behind a fade,
 * and loading or unloading single scenes. Every call can be cancelled with a token.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace Gardador.SBW
{
    public interface IGameFlowService
    {
        /// <summary>
        /// シーン遷移中かどうか
        /// </summary>
        bool IsTransitioning { get; }

        /// <summary>
        /// 基盤となるシーン
        /// </summary>
        IGameBaseScene GameBaseScene { get; }
        void RegistGameBaseScene(IGameBaseScene gameBaseScene);

        /// <summary>
        /// Switches to the named scenes using the given fade type, and resolves to an array of the
        /// requested IGameFlowScene type T.
        /// </summary>
        UniTask<T[]> TransitionAsync<T>(string[] sceneNames, FadeType fadeType = FadeType.Normal, CancellationToken cancellationToken = default) where T : IGameFlowScene;
        UniTask<T[]> TransitionAsync<T>(string sceneName, FadeType fadeType = FadeType.Normal, CancellationToken cancellationToken = default) where T : IGameFlowScene;

        /// <summary>
        /// Loads additively by default, so the scenes that are already open stay loaded.
        /// </summary>
        UniTask<T> LoadSceneAsync<T>(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Additive, CancellationToken cancellationToken = default) where T : IGameFlowScene;
        UniTask UnloadSceneAsync(string sceneName, CancellationToken cancellationToken = default);

        UniTask UnloadAddtiveScenesAsync(CancellationToken cancellationToken = default);
    }
}
