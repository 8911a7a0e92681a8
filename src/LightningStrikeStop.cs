/*
 * Action that stops the referenced lightning strike and finishes with success in the same execute.
 */
using UnityEngine;
using Arbor.BehaviourTree;
using Zenject;
using Arbor;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/LightningStrikeStop")]
    public class LightningStrikeStop : ActionBehaviour
    {
        [SerializeField]
        private FlexibleField<LightningStrike> lightningStrike;

        protected override void OnExecute()
        {
            lightningStrike.value.Stop();
            FinishExecute(true);
        }
    }
}
