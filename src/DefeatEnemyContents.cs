/*
 * Immutable payload for one enemy defeat, bundling the owner ID, the enemy ID, the damage and the
 * world position; all four are set once in the constructor.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 敵を倒したコンテンツ
    /// </summary>
    public readonly struct DefeatEnemyContents
    {
        public IPlayerID OwnerID { get; }
        public EnemyID EnemyID { get; }
        public Damage Damage { get; }
        public Vector3 Position { get; }

        public DefeatEnemyContents(IPlayerID ownerID, EnemyID enemyID, Damage damage, Vector3 position)
        {
            this.OwnerID = ownerID;
            this.EnemyID = enemyID;
            this.Damage = damage;
            this.Position = position;
        }
    }
}
