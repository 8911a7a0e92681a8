/*
 * Declares an enemy gadget that exposes its GameObject and can be despawned, plus a separate
 * interface for initializing a gadget.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public interface IEnemyGadget
    {
        GameObject EnemyObject { get; }

        /// <summary>
        /// OnPool にするか、削除するかを決定し行う
        /// </summary>
        void DeSpawn();
    }

    public interface IEnemyGadgetInitializable
    {
        void InitializeGadget();
    }
}
