/*
 * Holds at most one EnemyStageObjectOccupier as the current occupant of this object.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyOccupiable : MonoBehaviour
    {
        private EnemyStageObjectOccupier occupier;

        public bool IsOccupied()
        {
            return occupier != null;
        }

        public void SetOccupy(EnemyStageObjectOccupier occupier)
        {
            // A second occupier is refused and logged, and the first one keeps its claim until it
            // is cleared.
            if (this.occupier != null)
            {
                Debug.LogError($"{occupier.gameObject.name} による占領失敗。{gameObject.name} は既に {this.occupier.gameObject.name} によって占領済みです。");
                return;
            }

            this.occupier = occupier;
        }

        public void ClearOccupy(EnemyStageObjectOccupier occupier)
        {
            // Clearing works for the current occupier or for null, which releases whoever holds
            // it; any other occupier only logs an error.
            if (this.occupier != occupier && occupier != null)
            {
                Debug.LogError($"占領者以外よる占領解除 occupiable {gameObject.name} 現在の占領者={(this.occupier != null ? this.occupier.gameObject.name : "null")} 解除={occupier.gameObject.name}");
                return;
            }
            this.occupier = null;
        }

        protected virtual void OnDestroy()
        {
            occupier = null;
        }
    }
}
