/*
 * An occupiable point that, on Start, joins the occupy points of the reference held by the
 * EnemyStageObject on the same object and leaves them on destroy; without that component it stays
 * unregistered.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyStageObjectOccupiable : EnemyOccupiable
    {
        private EnemyStageObjectReference reference;

        private void Start()
        {
            EnemyStageObject stageObject;
            TryGetComponent<EnemyStageObject>(out stageObject);
            if (stageObject == null)
            {
                return;
            }

            reference = stageObject.Reference;
            reference.AddOccupiable(this);
        }

        protected override void OnDestroy()
        {
            if (reference != null)
            {
                reference.RemoveOccupiable(this);
            }
        }
    }
}
