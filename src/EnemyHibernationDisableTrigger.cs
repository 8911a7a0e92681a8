/*
 * Switches enemy hibernation off while an enemy's physics collider is inside this trigger volume,
 * and back on when it leaves. Only colliders on the EnemyPhysics layer whose own GameObject
 * carries an EnemyLocomotor are affected.
 */
using UnityEngine;

namespace Gardador.SBW {

    /// <summary>
    /// 指定オブジェクトポリゴンが入っているか
    /// </summary>
    public class EnemyHibernationDisableTrigger : MonoBehaviour
    {
        private int enemyLayer;

        private void Awake()
        {
            // The layer is resolved once. If the layer name does not exist, NameToLayer gives -1,
            // which matches no object, so both handlers then do nothing.
            this.enemyLayer = LayerMask.NameToLayer("EnemyPhysics");
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer != enemyLayer)
            {
                return;
            }

            // The lookup checks only the collider's own GameObject, not its parents, so a child
            // collider of an enemy is ignored.
            if (!other.gameObject.TryGetComponent<EnemyLocomotor>(out var locomotor))
            {
                return;
            }

            locomotor.SetEnableHibernation(false);
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer != enemyLayer)
            {
                return;
            }

            if (!other.gameObject.TryGetComponent<EnemyLocomotor>(out var locomotor))
            {
                return;
            }

            locomotor.SetEnableHibernation(true);
        }
    }
}
