/*
 * Keeps the GameObject handed over during enemy initialization and returns it through the getter
 * interface; before InitializeEnemy runs, GetGameObject returns null.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 関連づけられたEnemy.GameObjectを返す
    /// </summary>
    public class EnemyGameObjectSelf : IEnemyGameObjectSelfGetter, IEnemyInitializable
    {
        private GameObject enemyGameObject;

        /// <summary>
        /// Enemyの初期化時、このクラスのGameObjectを取得する
        /// </summary>
        /// <param name="enemyObject"></param>
        void IEnemyInitializable.InitializeEnemy(GameObject enemyObject)
        {
            enemyGameObject = enemyObject;
        }

        /// <summary>
        /// Both members are explicit interface implementations, so callers reach them only through
        /// the interfaces.
        /// </summary>
        GameObject IEnemyGameObjectSelfGetter.GetGameObject() => enemyGameObject;
    }
}
