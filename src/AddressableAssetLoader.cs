/*
 * Caches Addressables asset loads by key, so repeated loads of one asset reuse a single handle.
 * Asset references are keyed by their RuntimeKey string, so a reference and a string key with the
 * same value share a cache entry. Async loads in flight sit in loadingAssets and move to
 * loadedAssets on success, while synchronous loads go straight to loadedAssets. Release and Clear
 * give cached handles back to Addressables, so callers must stop using an asset once it is
 * released.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Gardador.SBW
{
    public class AddressableAssetLoader
    {
        /// <summary>
        /// Holds in-flight async handles, so a second LoadAsync for the same key awaits the first
        /// load instead of starting another.
        /// </summary>
        private Dictionary<string, AsyncOperationHandle> loadingAssets = new Dictionary<string, AsyncOperationHandle>(8);

        /// <summary>
        /// Holds completed handles, one entry per key however many times it was loaded, so a single
        /// Release frees the asset for every caller.
        /// </summary>
        private Dictionary<string, AsyncOperationHandle> loadedAssets = new Dictionary<string, AsyncOperationHandle>(32);
 
        public T Load<T>(string key) where T : UnityEngine.Object
        {
            return LoadInner<T>(key, () => Addressables.LoadAssetAsync<T>(key));
        }

        public T Load<T>(AssetReferenceT<T> assetReference) where T : UnityEngine.Object
        {
            // RuntimeKey.ToString() becomes the cache key, shared with the async and Release
            // overloads for asset references.
            var key = assetReference.RuntimeKey.ToString();
            return LoadInner<T>(key, () => Addressables.LoadAssetAsync<T>(assetReference));
        }

        public async UniTask<T> LoadAsync<T>(string key, CancellationToken cancellationToken = default) where T : UnityEngine.Object
        {
            return await LoadAsyncInner<T>(key, () => Addressables.LoadAssetAsync<T>(key), cancellationToken);
        }

        public async UniTask<T> LoadAsync<T>(AssetReferenceT<T> assetReference, CancellationToken cancellationToken = default) where T : UnityEngine.Object
        {
            var key = assetReference.RuntimeKey.ToString();
            return await LoadAsyncInner<T>(key, () => Addressables.LoadAssetAsync<T>(assetReference), cancellationToken);
        }



        /// <summary>
        /// Unknown keys are ignored, so a repeated Release does nothing.
        /// </summary>
        public void Release(string key)
        {
            if (loadedAssets.ContainsKey(key))
            {
                Addressables.Release(loadedAssets[key]);
                loadedAssets.Remove(key);
            }
        }

        public void Release<T>(AssetReferenceT<T> assetReference) where T : UnityEngine.Object
        {
            var key = assetReference.RuntimeKey.ToString();
            if (loadedAssets.ContainsKey(key))
            {
                Addressables.Release(loadedAssets[key]);
                loadedAssets.Remove(key);
            }
        }

        /// <summary>
        /// Releases only completed handles. Loads still in loadingAssets are left to finish, and
        /// are cached when they do.
        /// </summary>
        public void Clear()
        {
            foreach (var asset in loadedAssets)
            {
                Addressables.Release(asset.Value);
            }
            loadedAssets.Clear();
        }

        /// <summary>
        /// Blocks the calling thread with WaitForCompletion; the handle is cached even if loading
        /// failed, and a key already loading asynchronously waits on that in-flight handle, which
        /// the async path caches.
        /// </summary>
        private T LoadInner<T>(string key, Func<AsyncOperationHandle<T>> loadAssetAsync)
            where T : UnityEngine.Object
        {
            AsyncOperationHandle<T> handle;
            if (loadedAssets.ContainsKey(key))
            {
                handle = loadedAssets[key].Convert<T>();
                return handle.Result;
            }
            else if (loadingAssets.ContainsKey(key))
            {
                handle = loadingAssets[key].Convert<T>();
                return handle.WaitForCompletion();
            }
            else
            {
                handle = loadAssetAsync();
                var result = handle.WaitForCompletion();
                loadedAssets.Add(key, handle);
                return result;
            }
        }

        private async UniTask<T> LoadAsyncInner<T>(string key, Func<AsyncOperationHandle<T>> loadAssetAsync, CancellationToken cancellationToken = default)
            where T : UnityEngine.Object
        {
            AsyncOperationHandle<T> handle;

            if (loadedAssets.ContainsKey(key))
            {
                handle = loadedAssets[key].Convert<T>();
                return handle.Result;
            }
            else if (loadingAssets.ContainsKey(key))
            {
                // ロード中なら完了を待つ
                handle = loadingAssets[key].Convert<T>();
                // If the in-flight load did not succeed, execution falls through and starts a
                // fresh load for the key.
                await handle.ToUniTask(null, PlayerLoopTiming.Update, cancellationToken);

                if (handle.Status == AsyncOperationStatus.Succeeded)
                {
                    // ハンドルを返して終了
                    return handle.Result;
                }
            }

            // 新たに読み込む
            handle = loadAssetAsync();
            loadingAssets.Add(key, handle);
            // On cancellation the load continues; its handle is cached or released when it completes.
            try
            {
                await handle.ToUniTask(null, PlayerLoopTiming.Update, cancellationToken); // 確実に待つ
            }
            catch (OperationCanceledException)
            {
                handle.Completed += h =>
                {
                    loadingAssets.Remove(key);
                    if (h.Status == AsyncOperationStatus.Succeeded) loadedAssets.Add(key, h);
                    else Addressables.Release(h);
                };
                // Rethrowing keeps the cancellation visible to the awaiting caller.
                throw;
            }
            loadingAssets.Remove(key);

            // Failure surfaces as an exception carrying the key and status; the failed handle has
            // already left loadingAssets and is not cached.
            if (handle.Status == AsyncOperationStatus.Succeeded)
            {
                loadedAssets.Add(key, handle);
                return handle.Result;
            }
            else
            {
                throw new Exception($"Failed to load. {key}, {handle.Status}");
            }
        }
    }
}
