/*
 * Declares the demo movie model. Observers get a stream raised after the movie stops, and the
 * setter side injects the IDemoMovie implementation, stops the movie, signals the post-stop event,
 * and loads, transitions or unloads demo scenes as awaitable UniTasks.
 */
using System;
using UniRx;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public interface IDemoMovieModel
    {
        System.IObservable<Unit> OnPostStopMovie { get; }
    }

    public interface IDemoMovieModelSetter : IDemoMovieModel
    {
        void SetDemoMovieImplement(IDemoMovie demoMovie);
        void StopMovie();
        void PostStopMovie();
        Cysharp.Threading.Tasks.UniTask TransitionDemoSceneAsync(AssetReferenceScene loadSceneReference);
        Cysharp.Threading.Tasks.UniTask TransitionOPDemoSceneAsync(AssetReferenceScene loadSceneReference);
        Cysharp.Threading.Tasks.UniTask LoadDemoSceneAsync(AssetReferenceScene loadSceneReference);
        /// <summary>
        /// Unloading takes a scene name string, while the other scene methods take an
        /// AssetReferenceScene.
        /// </summary>
        Cysharp.Threading.Tasks.UniTask UnloadDemoSceneAsync(string sceneName);
    }
}
