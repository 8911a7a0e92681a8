/*
 * Scatters items from a center point. Each item is spawned, blocked from pick-up for one second,
 * dropped at the center and given an instant velocity change. Spread spaces a list evenly around a
 * circle using one shared random horizontal and vertical strength. SpreadRandom throws a single
 * item in a random horizontal direction.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// アイテムを散布するクラス
	/// </summary>
	public class FieldItemSpreader : MonoBehaviour
    {
        #region SerializeField
        /// <summary>
        /// 散布する最小距離
        /// </summary>
        [SerializeField]
        private float horizontalSpreadMin = 2f;

        /// <summary>
        /// 散布する最大距離
        /// </summary>
        [SerializeField]
        private float horizontalSpreadMax = 2f;

        /// <summary>
        /// 散布する最小高さ
        /// </summary>
        [SerializeField]
        private float verticalSpreadMin = 5f;

        /// <summary>
        /// 散布する最大高さ
        /// </summary>
        [SerializeField]
        private float verticalSpreadMax = 5f;
        #endregion

        #region Inject
        /// <summary>
        /// Filled by Zenject field injection; Spawn uses it both to create and to drop items.
        /// </summary>
        [Inject]
        protected IFieldItemSpawner itemSpawner;
        #endregion

        #region Field
        // すぐに取れないように
        private static readonly float PickupableDelay = 1f;
        #endregion

        #region Public
        /// <summary>
        /// 中心になる座標から、アイテムを散布する
        /// </summary>
        /// <param name="itemDatas"></param>
        /// <param name="spawnCenter"></param>
        public void Spread(IReadOnlyList<ItemData> itemDatas, Vector3 spawnCenter)
        {
            int count = itemDatas.Count;

            // One draw serves the whole list, so all items in a call fly with the same strength
            // and differ only in direction.
            var lotterySpreads = LotterySpread();

            for(int i = 0; i < count; i++)
            {
                var item = itemDatas[i];

                var offset = GetOffset(count, i);

                // Offsets have length 1, or 0 for a single item, so the horizontal speed equals
                // the drawn value; with the default ranges of 2 to 2 and 5 to 5, each item gets 2
                // outward and 5 upward.
                var spreadForce = offset * lotterySpreads.Item1 + Vector3.up * lotterySpreads.Item2;

                this.Spawn(item.ID, spawnCenter, spreadForce);
            }
        }

        /// <summary>
        /// ランダムに散布する
        /// </summary>
        /// <param name="itemData"></param>
        /// <param name="spawnCenter"></param>
        public void SpreadRandom(ItemData itemData, Vector3 spawnCenter)
        {
            var rot = Random.insideUnitCircle;
            // Normalizing stretches the random point to length 1; a zero vector stays zero and
            // leaves the throw straight up.
            var offset = new Vector3(rot.x, 0f, rot.y).normalized;

            var lotterySpreads = LotterySpread();
            var spreadForce = offset * lotterySpreads.Item1 + Vector3.up * lotterySpreads.Item2;

            this.Spawn(itemData.ID, spawnCenter, spreadForce);
        }

        /// <summary>
        /// アイテムを生成する
        /// </summary>
        /// <param name="itemID"></param>
        /// <param name="spawnCenter"></param>
        /// <param name="spreadForce"></param>
        private void Spawn(ItemID itemID, Vector3 spawnCenter, Vector3 spreadForce)
        {
            var itemObject = itemSpawner.SpawnItem(itemID);
            // The delay keeps the item from being collected the moment it appears.
            itemObject.SetPickUpableDelay(PickupableDelay);

            // ForceMode.VelocityChange adds the vector straight to the velocity, ignoring mass.
            itemSpawner
            .DropItem(itemObject, spawnCenter)
            .AddForce(spreadForce, ForceMode.VelocityChange);
        }
        #endregion

        #region Private
        /// <summary>
        /// 水平方向と垂直方向の散布力を抽選
        /// </summary>
        /// <returns></returns>
        private (float, float) LotterySpread()
        {
            float horizontalForce = Random.Range(horizontalSpreadMin, horizontalSpreadMax);
            float verticalForce = Random.Range(verticalSpreadMin, verticalSpreadMax);

            return (horizontalForce, verticalForce);
        }

        /// <summary>
        /// 散布位置オフセット
        /// </summary>
        /// <param name="count"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private Vector3 GetOffset(int count, int index)
        {
            // A count of 0 returns zero, and a count of 1 also yields zero because circle
            // placement needs two or more items; for 4 items, index 0 points along +x and index 3
            // along +z.
            if(count != 0)
            {
                float phase = Mathf.PI * 2 / count;
                Vector3 offsetPos = Vector3.zero;
                
                if (1 < count)
                {
                    offsetPos.z = Mathf.Cos(phase * (index + 1));
                    offsetPos.x = Mathf.Sin(phase * (index + 1));
                }

                return offsetPos;
            }
            else
            {
                return Vector3.zero;
            }
        }
        #endregion
    }
}
