/*
 * Damage modifier that scales snowball damage while its node runs. It joins the injected
 * modifiable at awake and leaves in OnPreDestroy, so it stays registered while inactive;
 * nodeActive makes it pass currentDamage through unchanged outside the node.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/Enemy/EnemyDamageMultiplier")]
    public class EnemyDamageMultiplier : Service, IEnemyDamageModifier
    {
        [SerializeField]
        private FlexibleFloat snowBallDamageMultiply;

        [Inject]
        private IEnemyDamageModifiable damageModifiable;

        private bool addedModifier;
        private bool nodeActive = false;

        protected override void OnAwake()
        {
            damageModifiable.AddEnemyDamageModifier(this);
            addedModifier = true;
        }

        protected override void OnStart()
        {
            nodeActive = true;
        }

        protected override void OnEnd()
        {
            nodeActive = false;
        }

        float IEnemyDamageModifier.CalculateDamage(IEnemyDamageMessage damageMessage, float currentDamage)
        {
            if (!nodeActive) return currentDamage;
            if (damageMessage.IsSnowBallDamage())
            {
                // Example: currentDamage 10 with a multiplier of 1.5 gives 15, while other kinds
                // of damage come back as passed in. The multiplier is read on every call.
                currentDamage *= snowBallDamageMultiply.value;
            }

            return currentDamage;
        }

        protected override void OnPreDestroy()
        {
            if (addedModifier)
            {
                damageModifiable.RemoveEnemyDamageModifier(this);
            }
        }
    }
}
