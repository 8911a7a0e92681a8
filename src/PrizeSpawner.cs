/*
 * Spawns prize items in answer to the prize spawn event: sushi around a point and giftbugs at
 * ground points. Sushi requests are ignored in boss areas, and giftbug requests are ignored
 * outside the Playing state. The sushi pool depends on the current hit combo count. Sushi are
 * spread evenly on a circle whose radius comes from the settings for that count, and each is
 * placed on the ground by a downward cast before spawning. Giftbugs are placed by the grounded
 * cell resolver and dropped from a set height. They are counted through the giftbug count setter,
 * which goes up on spawn and down when the object reports it was destroyed.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class PrizeSpawner : MonoBehaviour
    {
        [SerializeField][SoundGroup] private string giftBugSpawnSE;
        [SerializeField] private GroundedCellPointResolver giftbugSpawnResolver;
        [Inject] private IPrizeSettings prizeSettings;
        [Inject] private IPrizeSpawnerSettings spawnerSettings;
        [Inject] private IPrizeSpawnEvent prizeSpawnEvent;
        [Inject] private IHitCombo hitCombo;
        [Inject] private ICurrentAreaObject currentAreaObj;
        [Inject] private IFieldItemSpawner itemSpawner;
        [Inject] private IGiftbugCountSetter giftbugCountSetter;
        [Inject] private IGameState gameState;


        private void Start()
        {
            prizeSpawnEvent.OnRequestSushi
                .TakeUntilDestroy(this)
                .Where(_ => !currentAreaObj.Current.IsBossArea) //ボスエリアではスポーンしない
                .Subscribe(request =>
                {
                    SpawnSushi(request.Position, request.Count);
                });

            prizeSpawnEvent.OnRequestGiftbug
                .TakeUntilDestroy(this)
                .Where(_ => gameState.Current.Value == GameState.Playing) //プレイ中以外スポーンしない。
                .Subscribe(request =>
                {
                    SpawnGiftbug(request.Position, request.Count);
                });
        }

        /// <summary>
        /// 寿司のアイテムをスポーンする
        /// </summary>
        private void SpawnSushi(Vector3 position, int count)
        {
            // The sushi pool is filtered by the combo count at the moment of the request; if
            // nothing matches, no sushi spawns at all.
            IEnumerable<PrizeSushiData> matchList = prizeSettings.GetMatchSushiDatas(hitCombo.Count.Value);

            if(!matchList.Any())
            {
                return;
            }

            float radius = spawnerSettings.GetSushiSpawnRadius(count);
            // The angle step per sushi. With a count of 4 it is pi/2, so items sit at pi/2, pi,
            // 3pi/2 and 2pi. A count of 0 divides to infinity, but the loop then never runs.
            float rad = Mathf.PI * 2 / count;
            Vector3 pos = Vector3.zero;
            for (int i = 0; i < count; i++)
            {
                // A single sushi stays at a zero offset, on the center point instead of the
                // circle.
                if (count != 1)
                {
                    // Cos drives z and sin drives x, so the last item, at angle 2pi, sits straight
                    // along +z at the full radius.
                    pos.z = Mathf.Cos(rad * (i + 1)) * radius;
                    pos.x = Mathf.Sin(rad * (i + 1)) * radius;
                }

                // The choice is made separately for each item, taking the first entry after
                // Shuffle.
                PrizeSushiData target = matchList.Shuffle().First();
                float height = spawnerSettings.SushiSpawnHeight;
                Spawn(position + pos, height, target.ItemID);
            }
        }

        /// <summary>
        /// ギフトバグをスポーン
        /// </summary>
        private void SpawnGiftbug(Vector3 position, int count)
        {
            // The positions come from the resolver, which is asked for the configured giftbug
            // spawn number.
            Vector3[] giftbugPositionArray = giftbugSpawnResolver.GetPoints(position, spawnerSettings.GiftbugSpawnNum);

            foreach (Vector3 giftbugPosition in giftbugPositionArray)
            {
                float height = spawnerSettings.GiftSpawnHegiht;
                Vector3 dropPoint = giftbugPosition + (Vector3.up * height);

                var obj = itemSpawner.SpawnDropItem(ItemID.Score_Giftbug, dropPoint);
                // Each increment is paired with a decrement when the spawned object reports
                // OnDestroyed. TakeUntilDestroy drops that decrement if this spawner is destroyed
                // first.
                giftbugCountSetter.Increment();
                obj.OnDestroyed
                    .TakeUntilDestroy(this)
                    .Subscribe(_ =>
                    {
                        giftbugCountSetter.Decrement();
                    });
            }

            // The spawn sound plays once per request, and only when at least one giftbug was
            // placed.
            if (giftbugPositionArray.Any())
            {
                MasterAudio.PlaySoundAndForget(giftBugSpawnSE);
            }
        }

        /// <summary>
        /// アイテムをスポーンする
        /// </summary>
        private IFieldItemObject Spawn(Vector3 position, float spawnHeight, ItemID itemID)
        {
            // Only colliders on the Ground layer can be hit.
            int layerMask = LayerMask.GetMask("Ground");
            // Casts start 2 units above the point and reach 50 units down; for example, a point at
            // y 10 is checked from y 12 down to y -38.
            float range = 50f;

            // The unchanged position is used when neither cast finds ground.
            Vector3 spawnPosition = position;

            // 地面を探してその上にスポーン
            if (Physics.Raycast(new Ray(position + (Vector3.up * 2f), Vector3.down), out RaycastHit hit, range, layerMask))
            {
                spawnPosition = hit.point;
                spawnPosition.y += spawnHeight;
            }
            else if (Physics.SphereCast(new Ray(position + (Vector3.up * 2f), Vector3.down), 3f, out hit, range, layerMask))
            {
                // moveboard対策
                spawnPosition = hit.point;
                // The sphere cast, radius 3, is tried only after the thin ray misses; either hit
                // places the item spawnHeight above the hit point.
                spawnPosition.y += spawnHeight;
            }

            return itemSpawner.SpawnDropItem(itemID, spawnPosition);
        }
    }

    /// <summary>
    /// Position is the circle center for sushi and the reference point for giftbugs; Count sets how
    /// many sushi spawn.
    /// </summary>
    public readonly struct PrizeSpawnRequest
    {
        public Vector3 Position { get; }
        public int Count { get; }

        public PrizeSpawnRequest(Vector3 position, int count)
        {
            this.Position = position;
            this.Count = count;
        }
    }
}
