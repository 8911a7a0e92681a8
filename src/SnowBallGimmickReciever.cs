/*
 * Reacts to contact with the ice floor: each change of the stay state switches the playable move
 * speed between its ice and normal values. The first time the ball is on ice while blown off, it
 * also overrides the movement speed with the ice speed. The applied flag is never cleared, so this
 * happens at most once per ball.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class SnowBallGimmickReciever : MonoBehaviour
    {
        [SerializeField] private SnowBallMovement movement;
        [SerializeField] private TagObjectDetector tagObjectDetector;
        [SerializeField] private SnowBallConditionContainer conditionContainer;

        [Inject] private ISnowBallParametersSetter parameters;
        [Inject] private ISnowBallSettings settings;

        private bool isIceFloorApplied;

        private SnowBallCondition Condition => conditionContainer.Condition;

        private void Start()
        {
            tagObjectDetector.AddDetection("IceFloor")
                             .IsOnStayTrigger
                             .TakeUntilDestroy(this)
                             .Subscribe(value =>
                             {
                                 var currentSpeed = value ? settings.PlayableMoveSpeedOnIce : settings.PlayableMoveSpeed;
                                 parameters.SetPlayableMoveSpeed(currentSpeed);

                                 if (!isIceFloorApplied)
                                 {
                                     // Touching ice while not blown off leaves the override
                                     // untouched and still allows it later.
                                     if (value && Condition.IsOnBrowOff)
                                     {
                                        movement.SetOverwriteMoveSpeed(settings.OverrideSpeedOnIce);
                                        isIceFloorApplied = true;
                                     }
                                 }
                             });
        }
    }
}
