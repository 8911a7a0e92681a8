/*
 * Applies gimmick damage to anything with an IDamageApplicable component that enters the linked
 * trigger. The damage carries an explosion force centred on this object's position. The
 * subscription is made in Start and ends when this component is destroyed.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    ///     落下ギミックのモデル着地時判定
    /// </summary>
    public class FallingGimmickObjImpact : MonoBehaviour
    {
        [SerializeField] private TriggerEventObserver triggerEvent;
        [SerializeField] private float detectHorizontalForce = 5f;
        [SerializeField] private float detectVerticalForce = 1f;
        [SerializeField] private int damageAmount = 1;

        private void Start()
        {
            triggerEvent.OnEnter.TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    if (other.gameObject.TryGetComponent(out IDamageApplicable applicable))
                    {
                        // The force is centred on this object, with its vertical and horizontal
                        // strengths taken from the inspector fields, and DamageLayer.All lets the
                        // damage reach every layer.
                        var force = new ExplosionForce(transform.position, detectVerticalForce,
                            detectHorizontalForce);
                        var damage = new ExplosionForceDamage(damageAmount, force, DamageLayer.All);
                        damage.SetDamageSource(DamageSource.Gimmick);
                        applicable.ApplyDamage(damage);
                    }
                });
        }
    }
}
