/*
 * Spawns hidden sushi coins under this object and turns a player's interact press near one into a
 * coin reward. Once the addressable prefab loads, one coin is placed at each
 * HiddenSushiCoinSpawnPoint, and its list index becomes its ID. Enter and exit events from the
 * coins record in playerPerSushiCoinId which coin each player slot stands on, and they drive the
 * key guide. An interact from a slot that is on a coin adds a random amount, animates the counter
 * and marks the coin acquired. Each time the map state becomes PanelOpen, the repository switches
 * to the selected world and every coin not acquired there is shown.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 隠しスシコインマップギミックの、スシコインの取得を管理する
    /// </summary>
    public class HiddenSushiCoinPresenter : MonoBehaviour
    {
        /// <summary>
        /// One entry is picked by GetRandom for each pickup, so with these defaults a pickup adds
        /// 10, 20, 50 or 100.
        /// </summary>
        [SerializeField] private List<int> acquireCoinAmounts = new List<int>{10, 20, 50, 100};
        
        // 隠しスシコインのPrefab
        [SerializeField] private AssetReferenceGameObject hiddenSushiCoinPrefab;

        // 隠しスシのPrefabを踏んだかどうかを取得
        [Inject] private IHiddenSushiCoinPlayerInteractObserver playerInteractObserver;
        
        // ガイドのUIを操作するクラス
        [Inject] private IHiddenSushiCoinKeyGuideController keyGuideController;

        // スシコイン所持数を追加するクラス
        [Inject] private ISushiCoinSetter sushiCoinSetter;

        // StageSelectのコイン数取得演出を操作するクラス
        [Inject] private IStageSelectSushiCoinCounterController stageSelectSushiCoinCounterController;
        
        // マップの状態取得
        [Inject] private IStageSelectMapState stageSelectMapState;
        
        // 隠しスシを取得済みに設定するクラス
        [Inject] private IHiddenSushiCoinAcquiredRepository sushiCoinAcquiredRepository;
        
        // 選択されたワールド、ステージを保持するクラス
        [Inject] private ISelectedStageModel selectedStageModel;
        
        // プレイヤー情報を取得する
        [Inject] private IPlayerInputAssigner inputAssigner;
        
        // 1p,2p,3p,4pがそれぞれ触れているスシコインのIDを持つ
        // 0の場合、1pが触れているスシコインのID. -1の場合いずれのプレイヤーも触れていないことを表す
        private int[] playerPerSushiCoinId;

        // 存在する全ての隠しスシコイン
        private readonly List< HiddenSushiCoin > sushiCoins = new List<HiddenSushiCoin>();

        /// <summary>
        /// Kept so that OnDestroy can release the loaded prefab.
        /// </summary>
        private AsyncOperationHandle<GameObject> prefabHandle;

        private void Awake()
        {
            // Sized to every possible player slot, so any playerId below MaxPlayerCount can index
            // it directly.
            playerPerSushiCoinId = new int[PlayerInputAssigner.MaxPlayerCount];
            // Without this fill every slot would hold 0, which is a valid coin ID, so an interact
            // from a slot that never touched a coin would collect coin 0.
            Array.Fill(playerPerSushiCoinId, -1);
        }

        /// <summary>
        /// Nothing below is subscribed until the prefab load finishes, so enter, exit and interact
        /// events raised before then are not observed.
        /// </summary>
        private async void Start()
        {
            prefabHandle = hiddenSushiCoinPrefab.LoadAssetAsync();
            var prefab = await prefabHandle.Task;
            
            // Spawn points are taken in GetComponentsInChildren order, so a point's position in
            // that order fixes its coin ID for both sushiCoins and the acquired repository.
            foreach (var point in GetComponentsInChildren<HiddenSushiCoinSpawnPoint>())
            {
                var hiddenSushiCoinObj = Instantiate(prefab, point.transform.position, point.transform.rotation, point.transform);
                var sushiCoin = hiddenSushiCoinObj.GetComponent<HiddenSushiCoin>();
                sushiCoins.Add( sushiCoin );

                // The ID is the index just added, so the third spawn point gets ID 2 and
                // sushiCoins[2] finds it again when it is collected.
                sushiCoin.AssignID(sushiCoins.Count - 1);
                
                sushiCoin.OnEnterPlayer()
                    .TakeUntilDestroy(this)
                    .Subscribe(sushiCoinPlayerEnter =>
                    {
                        // A later enter overwrites the slot, so a player overlapping two coins
                        // targets the one entered last.
                        playerPerSushiCoinId[sushiCoinPlayerEnter.playerId] = sushiCoinPlayerEnter.sushiCoinId;
                        keyGuideController.EnterPlayer(sushiCoinPlayerEnter.sushiCoinId, sushiCoinPlayerEnter.playerId, sushiCoinPlayerEnter.sushiCoinTransform);
                    });
                
                sushiCoin.OnExitPlayer()
                    .TakeUntilDestroy(this)
                    .Subscribe(sushiCoinPlayerEnter =>
                    {
                        // The slot is cleared whichever coin it currently holds, so leaving one of
                        // two overlapping coins leaves the player with no target.
                        playerPerSushiCoinId[sushiCoinPlayerEnter.playerId] = -1;
                        keyGuideController.ExitPlayer(sushiCoinPlayerEnter.sushiCoinId, sushiCoinPlayerEnter.playerId);
                    });
            }
            
            // When the assigned count drops, slots from that count up to MaxPlayerCount belong to
            // players who left. For example, with 2 assigned out of 4, slots 2 and 3 have their
            // guide removed and are reset to -1.
            inputAssigner.OnUpdated.TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // 離脱したプレイヤーの情報をクリアする
                    for (var i = inputAssigner.GetAssingedCount(); i < PlayerInputAssigner.MaxPlayerCount; i++)
                    {
                        if (playerPerSushiCoinId[i] < 0)
                        {
                            continue;
                        }
                        var id = playerPerSushiCoinId[i];
                        keyGuideController.ExitPlayer(id, i );
                        playerPerSushiCoinId[i] = -1;
                    }
                });
            
            playerInteractObserver.OnPlayerInteract()
                .TakeUntilDestroy(this)
                .Subscribe(playerId =>
                {
                    // playerId indexes the array directly, so it must be below MaxPlayerCount.
                    var sushiCoinId = playerPerSushiCoinId[playerId];
                    if (sushiCoinId < 0)
                    {
                        return;
                    }
                    // Cleared before the reward is given, so a second interact from the same slot
                    // finds -1 and returns without paying again.
                    playerPerSushiCoinId[playerId] = -1;
                    keyGuideController.HideGuideAcquireCoin(sushiCoinId);
                    
                    // The count is read before Add so that the counter animation starts from the
                    // old value.
                    var previousCount = sushiCoinSetter.Count.Value;
                    var addAmount = acquireCoinAmounts.GetRandom();
                    sushiCoinSetter.Add(addAmount);
                    
                    // The counter plays only if the count did not go down, and it is given the
                    // real difference rather than addAmount. For example, 90 before and 110 after
                    // gives AddCoin(90, 20).
                    if (previousCount <= sushiCoinSetter.Count.Value)
                    {
                        stageSelectSushiCoinCounterController.AddCoin(previousCount, sushiCoinSetter.Count.Value - previousCount);
                    }
                    var sushiCoin = sushiCoins[sushiCoinId];
                    // The repository records the coin for the world last passed to UpdateWorld,
                    // and then the coin object handles its own acquired state.
                    sushiCoinAcquiredRepository.Acquire(sushiCoinId);
                    sushiCoin.Acquire();
                });

            // This runs again each time the map state becomes PanelOpen, not only the first time.
            stageSelectMapState.Current.TakeUntilDestroy(this)
                .Where(state => state == StageSelectMapState.PanelOpen)
                .Subscribe(_ =>
                {
                    // The world is switched before the IsAcquired checks so that the flags read
                    // belong to the selected world. Coins that are already acquired are skipped
                    // here, not hidden.
                    sushiCoinAcquiredRepository.UpdateWorld(selectedStageModel.World);
                    for (var i = 0; i < sushiCoins.Count; i++)
                    {
                        if (sushiCoinAcquiredRepository.IsAcquired(i))
                        {
                            continue;
                        }
                        sushiCoins[i].Show();
                    }
                });
        }

        private void OnDestroy()
        {
            // Releases the handle taken in Start.
            Addressables.Release(prefabHandle);
        }
    }
}
