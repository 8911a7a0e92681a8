/*
 * Provides a read-only list of EnemyGadgetPreSpawn entries.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IEnemyGadgetPreSpawnList
    {
        IReadOnlyList<EnemyGadgetPreSpawn> PreSpawnGadgets { get; }
    }
}
