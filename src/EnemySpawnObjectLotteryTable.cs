/*
 * Lottery-table asset whose entries are EnemySpawnObject items, created from the asset menu.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/EnemySpawnObjectLotteryTable")]
    public class EnemySpawnObjectLotteryTable : TLotteryTable<EnemySpawnObject>
    {
    }
}
