/*
 * Creatable asset form of TLotteryTable for EnemyAttackId entries.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/" + nameof(EnemyAttackLotteryTable))]
    public class EnemyAttackLotteryTable : TLotteryTable<EnemyAttackId>
    {

    }
}
