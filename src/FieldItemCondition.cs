/*
 * Holds a field item's container, fixed at construction, and a position that keeps the default
 * zero vector until SetPosition changes it.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// フィールド上のアイテムの条件クラス
    /// </summary>
    public class FieldItemCondition
    {
        /// <summary>
        /// アイテム情報
        /// </summary>
        public FieldItemContainer Container { get; private set; }

        /// <summary>
        /// ゲームオブジェクト上の位置
        /// </summary>
        public Vector3 Position { get; private set; }
        
        public FieldItemCondition(FieldItemContainer container)
        {
            Container = container;
        }

        public void SetPosition(Vector3 position)
        {
            Position = position;
        }
    }
}
