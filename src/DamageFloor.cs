/*
 * Hurts anything that stays inside the trigger and can take damage, applying damageAmount tagged
 * for obstacles, players and enemies.
 */
using UnityEngine;
using UniRx;

namespace Gardador.SBW
{
    public class DamageFloor : MonoBehaviour
    {
        [SerializeField]
        private int damageAmount;
        [SerializeField]
        private TriggerEventObserver triggerEvent;

        private void Start()
        {
            triggerEvent.OnStay
                .TakeUntilDestroy(this)
                .Subscribe(other =>
                {
                    // Objects without an IDamageApplicable are ignored; a new damage is built and
                    // applied on every OnStay report, not once per entry.
                    if (other.gameObject.TryGetComponent<IDamageApplicable>(out var applicable))
                    {
                        var damage = new DamageFloorDamage(damageAmount, DamageLayer.Obstacle | DamageLayer.Player | DamageLayer.Enemy);
                        applicable.ApplyDamage(damage);
                    }
                });
        }
    }
}
