/*
 * Behaviour-tree action that gives the gadget's ballistic motor a context that keeps the gadget in
 * place and turns it horizontally to face the nearest summoned enemy. OnStart binds the context to
 * the gadget and starts the motor. OnExecute finishes at once, and the context's IsCompleted is
 * always false.
 */
using Arbor;
using Arbor.BehaviourTree;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    public class EnemyGadgetRotateToSummonEnemy : ActionBehaviour
    {
        class GadgetRotator : IBallisticContext
        {
            IEnemyGadget enemyGadget;
            IEnemySummoner summoner;
            EnemyBehaviour nearestEnemy;
            /// <summary>
            /// The summoner is looked up only once and kept across resets, so it always comes from
            /// the first gadget's enemy object.
            /// </summary>
            public void ResetAndStart(IEnemyGadget enemyGadget)
            {
                this.enemyGadget = enemyGadget;
                if (summoner == null)
                {
                    summoner = enemyGadget.EnemyObject.GetComponent<IEnemySummoner>();
                }
            }
            void IBallisticContext.Start(Vector3 startPosition, Quaternion startRotation)
            {
                // The first target is chosen from the enemy object's position, not the gadget's.
                nearestEnemy = summoner.FindNearest(enemyGadget.EnemyObject.transform.position);
            }
            void IBallisticContext.Update(ref BallisticResult result, float deltaTime, Vector3 currentPosition, Quaternion currentRotation)
            {
                // The position passes through unchanged, so the motor only rotates the gadget.
                result.Position = currentPosition;
                // A dead target is replaced by the enemy nearest the gadget's current position; if
                // none is found, the rotation is left as it is.
                if (nearestEnemy != null && nearestEnemy.Dead.IsDead)
                {
                    nearestEnemy = summoner.FindNearest(currentPosition);
                }
                if (nearestEnemy == null)
                {
                    result.Rotation = currentRotation;
                    return;
                }
                var direction = nearestEnemy.transform.position - currentPosition;
                // Flattening the direction keeps the gadget upright, turning it only about the
                // vertical axis.
                direction.y = 0;
                result.Rotation = Quaternion.LookRotation(direction);
            }
            bool IBallisticContext.IsCompleted => false;
        }
        [Inject] IBallisticMotor motor;
        [Inject] IEnemyGadget enemyGadget;
        GadgetRotator rotator = new GadgetRotator();

        protected override void OnStart()
        {
            rotator.ResetAndStart(enemyGadget);

            base.OnStart();
            motor.Execute(rotator);
        }
        protected override void OnExecute()
        {
            FinishExecute(true);
        }
		void OnDestroy()
		{
        }
    }
}
