/*
 * Returns an enemy's GameObject through a method rather than a property.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyGameObjectSelfGetter
    {
        /// <summary>
        /// 敵が自身の親オブジェクトを返す
        /// </summary>
        public GameObject GetGameObject();
    }
}
