/*
 * Loads player model prefabs through Addressables on first request and caches them by asset
 * reference, both for the default model of each player index and for costume models chosen by
 * costume item ID. Both lookups share one cache, so an asset that is already loaded is returned
 * without another load. Dispose releases every cached asset reference and empties the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーモデル格納
    /// </summary>
    public class PlayerModelPrefabRepository : IPlayerModelPrefabRepository, IDisposable
    {
        /// <summary>
        /// リポジトリ。最初・コスチュームなし
        /// </summary>
        private readonly Dictionary<AssetReferenceGameObject, PlayerModel> modelDictionary = new Dictionary<AssetReferenceGameObject, PlayerModel>();
        
        /// <summary>
        /// のモデルを取得する。
        /// </summary>
        [Inject]
        private IPlayerModelPrefabList modelPrefabList;

        /// <summary>
        /// 初期のモデル取得
        /// </summary>
        /// <param name="index">取得するプレイヤー番号</param>
        /// <returns></returns>
        public PlayerModel GetDefaultModel(int index)
        {
            // 指定した番号のアドレス探索
            var targetAsset = modelPrefabList.DefaultModels[index];

            // 存在するかチェック
            if (!modelDictionary.TryGetValue(targetAsset, out var model))
            {
                // WaitForCompletion blocks the calling thread until the Addressables load
                // finishes. The PlayerModel component is then taken from the loaded prefab and
                // cached, so later requests for the same reference skip the load.
                model = targetAsset.LoadAssetAsync().WaitForCompletion().GetComponent<PlayerModel>();
                modelDictionary.Add(targetAsset, model);
            }
            
            return model;
        }

        /// <summary>
        /// コスチュームのモデル取得
        /// </summary>
        /// <param name="costumeData">探すコスチュームのデータ</param>
        /// <param name="index">プレイヤー番号</param>
        /// <returns></returns>
        public PlayerModel GetCostumeModel(EquipmentCostumeItemData costumeData, int index)
        {
            // IDに合わせて検索
            AssetReferenceGameObject targetAsset;
            // Each costume ID selects a per-player array indexed by player number; the Winda
            // costume uses one shared asset for every player.
            switch (costumeData.ID)
            {
                case ItemID.Costume_Ninja:
                    {
                        targetAsset = modelPrefabList.CostumeNinjaModels[index];
                        break;
                    }
                case ItemID.Costume_Fairy:
                    {
                        targetAsset = modelPrefabList.CostumeFairyModels[index];
                        break;
                    }
                case ItemID.Costume_Wizard:
                    {
                        targetAsset = modelPrefabList.CostumeWizardModels[index];
                        break;
                    }
                case ItemID.Costume_Prince:
                    {
                        targetAsset = modelPrefabList.CostumePrinceModels[index];
                        break;
                    }
                case ItemID.Costume_Bare:
                    {
                        targetAsset = modelPrefabList.CostumeBearModels[index];
                        break;
                    }
                case ItemID.Costume_Winda:
                    {
                        // ウインダはプレイヤー共通
                        targetAsset = modelPrefabList.CostumeWindaModel;
                        break;
                    }
                default:
                    targetAsset = null;
                    break;
            }

            // 存在するかチェック
            if (!modelDictionary.TryGetValue(targetAsset, out var model))
            {
                model = targetAsset.LoadAssetAsync().WaitForCompletion().GetComponent<PlayerModel>();
                modelDictionary.Add(targetAsset, model);
            }

            return model;
        }

        /// <summary>
        /// 開放処理
        /// </summary>
        public void Dispose()
        {
            foreach (var model in modelDictionary)
            {
                // Each cached reference is released once, matching the single LoadAssetAsync made
                // when it entered the cache.
                model.Key.ReleaseAsset();
            }

            // With the cache empty, the next request loads the asset again.
            modelDictionary.Clear();
        }
    }
}
