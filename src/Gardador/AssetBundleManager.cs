/*
 * Loads, caches and unloads Unity AssetBundles from the streaming assets AssetBundles folder, and
 * reports loaded bundles to UniRx-style observers from coroutines. Each load first reuses bundles
 * Unity already has loaded under the exact name, plus scene bundles recorded in
 * sceneAssetBundleDictionary. It then loads only the remaining names from AssetBundleDirectoryPath
 * plus the name. Scene loads add their new bundles to that dictionary, and Unload and UnloadAll
 * remove them again. AssetBundleDirectoryPath is set in Start, so the manager component must have
 * started before any load builds a path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Gardador
{
    public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
    {
        /// <summary>
        /// Empty until Start runs; after that it ends with a slash, so a bundle name is appended
        /// directly.
        /// </summary>
        public static string AssetBundleDirectoryPath { get;  private set; } = string.Empty;
        /// <summary>
        /// Bundles loaded as scenes, keyed by the requested bundle name; entries are added by Load
        /// and LoadSync when isScene is true.
        /// </summary>
        private static Dictionary<string, AssetBundle> sceneAssetBundleDictionary = new Dictionary<string,AssetBundle>();
        
        public static IEnumerator LoadAssetBundle(string[] assetBundleNames, IObserver<AssetBundle[]> observer)
        {
            return Load(assetBundleNames, false, observer);
        }
        
        public static IEnumerator LoadAssetBundle(string assetBundleName,  IObserver<AssetBundle[]> observer)
        {
            return Load(new string[] { assetBundleName },false, observer);
        }

        public static IEnumerator LoadAssetBundleScene(string[] assetBundleNames, IObserver<AssetBundle[]> observer)
        {
            return Load(assetBundleNames,true, observer);
        }
        
        public static IEnumerator LoadAssetBundleScene(string assetBundleName, IObserver<AssetBundle[]> observer)
        {
            return Load(new string[]{assetBundleName},true, observer);
        }

        /// <summary>
        /// Returns the first element of the result, which is the already loaded bundle when one
        /// with this name exists.
        /// </summary>
        public static AssetBundle LoadAssetBundleSync(string assetBundleName)
        {
            var array = LoadSync(new string[] {assetBundleName}, false);
            return array[0];
        }
        
        /// <summary>
        /// Searches only bundles Unity has loaded; the first one whose name equals bundleName
        /// decides the answer, and a bundle that is not loaded gives false after a log line.
        /// </summary>
        public static bool Contains(string bundleName, string assetName)
        {
            var bundle = AssetBundle.GetAllLoadedAssetBundles();
            foreach (var ab in bundle)
            {
                if (bundleName == ab.name)
                {
                    return ab.Contains(assetName);
                }
            }

            Debug.Log("Could not load " + assetName + ". because " + bundleName + " has not loaded.");
            return false;
        }

        /// <summary>
        /// Passes false, so assets already loaded from these bundles stay in memory.
        /// </summary>
        public static void Unload(params string[] bundleNames)
        {
            Unload(false, bundleNames);
        }

        /// <summary>
        /// Passing true also destroys every asset loaded from any bundle; the scene dictionary is
        /// cleared to match.
        /// </summary>
        public static void UnloadAll()
        {
            AssetBundle.UnloadAllAssetBundles(true);
            sceneAssetBundleDictionary.Clear();
        }

        /// <summary>
        /// Yields until the async request is done, then emits the asset cast to T, which is null if
        /// the asset is missing or of another type.
        /// </summary>
        public static IEnumerator AsyncLoadAsset<T>(AssetBundle bundle, string assetName, IObserver<T> observer) where T : UnityEngine.Object
        {
            AssetBundleRequest request = bundle.LoadAssetAsync<T>(assetName);
            yield return request;
            observer.OnNext(request.asset as T);
            observer.OnCompleted();
        }

        /// <summary>
        /// Names not among Unity's loaded bundles are skipped; the inner break stops at the first
        /// bundle whose name matches.
        /// </summary>
        private static void Unload(bool unloadAllLoadedObjects,params string[] bundleNames)
        {
            foreach (var bundleName in bundleNames)
            {
                foreach (var ab in AssetBundle.GetAllLoadedAssetBundles())
                {
                    if (bundleName == ab.name)
                    {
                        ab.Unload(unloadAllLoadedObjects);
                        sceneAssetBundleDictionary.Remove(bundleName);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Results come in this order: already loaded bundles in Unity's order, then dictionary
        /// matches, then newly loaded bundles in request order. This is not the order of
        /// assetBundleNames.
        /// </summary>
        private static IEnumerator Load(string[] assetBundleNames, bool isScene, IObserver<AssetBundle[]> observer)
        {
            var returnList = new List<AssetBundle>();

            var allLoadedAssetBundles = AssetBundle.GetAllLoadedAssetBundles();
            foreach (var ab in allLoadedAssetBundles)
            {
                foreach (var assetBundleName in assetBundleNames)
                {
                    if (ab.name == assetBundleName)
                    {
                        returnList.Add(ab);
                    }
                }
            }

            foreach (var kv in sceneAssetBundleDictionary)
            {
                foreach (var name in assetBundleNames)
                {
                    // Matches when the requested name contains the dictionary key as a substring,
                    // unlike the exact name match above.
                    if (name.Contains(kv.Key))
                    {
                        returnList.Add(kv.Value);
                    }
                }
            }
                
            // Both filters use exact matches, and List.Remove drops only the first copy, so a name
            // requested twice and already loaded still reaches the loading loop once.
            assetBundleNames = RemoveAlreadyLoaded(assetBundleNames);
            assetBundleNames = RemoveAlreadyLoadedScene(assetBundleNames);
            
            foreach (var name in assetBundleNames)
            {
                var name_ = name;
                var path = AssetBundleDirectoryPath + name_;
                var bundleLoadRequest = AssetBundle.LoadFromFileAsync(path);
                yield return bundleLoadRequest;
                returnList.Add(bundleLoadRequest.assetBundle);
                
                if (isScene)
                {
                    // Recorded so later loads find this bundle through the dictionary and Unload
                    // can remove the entry.
                    sceneAssetBundleDictionary.Add(name, bundleLoadRequest.assetBundle);
                }
            }

            // The observer receives one array and then completion; nothing is emitted per bundle.
            observer.OnNext(returnList.ToArray());
            observer.OnCompleted();
        }
        
        
        /// <summary>
        /// Same lookup and filtering as Load, but each remaining bundle is loaded with the blocking
        /// LoadFromFile before returning.
        /// </summary>
        private static AssetBundle[] LoadSync(string[] assetBundleNames, bool isScene)
        {
            var returnList = new List<AssetBundle>();

            var allLoadedAssetBundles = AssetBundle.GetAllLoadedAssetBundles();
            foreach (var ab in allLoadedAssetBundles)
            {
                foreach (var assetBundleName in assetBundleNames)
                {
                    if (ab.name == assetBundleName)
                    {
                        returnList.Add(ab);
                    }
                }
            }

            foreach (var kv in sceneAssetBundleDictionary)
            {
                foreach (var name in assetBundleNames)
                {
                    if (name.Contains(kv.Key))
                    {
                        returnList.Add(kv.Value);
                    }
                }
            }
                
            assetBundleNames = RemoveAlreadyLoaded(assetBundleNames);
            assetBundleNames = RemoveAlreadyLoadedScene(assetBundleNames);
                
            foreach (var name in assetBundleNames) {
                    
                var name_ = name;
                var bundleLoadRequest = AssetBundle.LoadFromFile(AssetBundleDirectoryPath + name_);

                if (isScene)
                {
                    sceneAssetBundleDictionary.Add(name, bundleLoadRequest);
                }
                    
                returnList.Add(bundleLoadRequest);
            }

            return returnList.ToArray();
        }
            

        private static string[] RemoveAlreadyLoaded(string[] abNames)
        {
            var list = new List<string>(abNames);

            var allLoadedAssetBundles =  AssetBundle.GetAllLoadedAssetBundles();
            foreach (var ab in allLoadedAssetBundles)
            {
                if (list.Contains(ab.name))
                {
                    list.Remove(ab.name);
                }
            }

            return list.ToArray();
        }
        
        private static string[] RemoveAlreadyLoadedScene(string[] abNames)
        {
            var list = new List<string>(abNames);

            foreach (var kv in sceneAssetBundleDictionary)
            { 
                if (list.Contains(kv.Key))
                {
                    list.Remove(kv.Key);
                }
            }

            return list.ToArray();
        }

 
        
        #region MonobehaviourMethod

        private void Start()
        {
            // Prefix for every bundle path built by Load and LoadSync.
            AssetBundleDirectoryPath = Application.streamingAssetsPath + "/AssetBundles/";
        }
        
        #endregion
    }
}
