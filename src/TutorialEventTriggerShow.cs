/*
 * Behaviour tree action that asks the injected tutorial trigger to show the tutorial with the
 * given name, then finishes successfully in the same execution.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/TutorialEventTriggerShow")]
    public class TutorialEventTriggerShow : ActionBehaviour
    {
        [SerializeField] private FlexibleString tutorialName;

        [Inject] IInGameTutorialEventTrigger tutorialEventTrigger;

        protected override void OnExecute()
        {
            tutorialEventTrigger.Show(tutorialName.value);
            FinishExecute(true);
        }
    }
}
