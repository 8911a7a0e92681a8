/*
 * Turns a floor assembly about the vertical axis by a fixed step whenever its switch fires, and
 * saves and restores the rotation through the area condition keyed by its unique ID. Only
 * jointPivot rotates; currentRotation mirrors it, and isOnRotating blocks new turns until the
 * tween completes. Helper methods lay out pole height, joint height and floor scale from inspector
 * values.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    // ステージを回転する
    public class RotatableFloor : MonoBehaviour, IAreaConditionSave
    {
        [SerializeField, Header("軸ポールの長さ")]
        private float poleLength = 1f;

        [SerializeField, Header("ジョイントの位置")]
        private float jointPoint = 0.5f;

        [SerializeField, Header("床のスケール")]
        private Vector3 floorScale = Vector3.one;

        [SerializeField, Header("時計周りか？")]
        private bool isClockWise;

        [SerializeField, Header("一度に回転する角度")]
        private float rotationDegree = 90f;

        [SerializeField, Header("回転スピード")]
        private float rotationSpeed = 1f;

        [SerializeField] private Transform polePivot;
        [SerializeField] private Transform jointPivot;
        [SerializeField] private Hologram[] floors;
        [SerializeField] private SwitchGimmickTarget switchGimmickTarget;
        [SerializeField] private UniqueObjectID uniqueObjectID;
        [SerializeField, SoundGroup] private string rotationSE = "";

        private bool isOnRotating;
        /// <summary>
        /// Rotation at the start of the current turn or after the last finished one, never
        /// mid-tween; Save writes this value.
        /// </summary>
        private Quaternion currentRotation;

        /// <summary>
        /// Stores the joint rotation as it was when the last turn finished; the condition is created for
        /// this ID on first save.
        /// </summary>
        public void Save(AreaCondition areaCondition)
        {
            var objectID = uniqueObjectID.ID;
            if (!areaCondition.TryGetGimmickCondition(objectID, out var condition))
            {
                condition = new RotatableFloorCondition();
                areaCondition.TryAddGimmickCondition(objectID, condition);
            }

            (condition as RotatableFloorCondition).SetLocalRotation(currentRotation);
        }

        public void Load(AreaCondition areaCondition)
        {
            var objectID = uniqueObjectID.ID;
            // With no saved condition the scene's rotation stays as placed.
            if (areaCondition.TryGetGimmickCondition(objectID, out var condition))
            {
                var rotatableFloorCondition = condition as RotatableFloorCondition;
                SetLocalRotation(rotatableFloorCondition.LocalRotation);
            }
        }

        private void UpdatePoleLength()
        {
            var scale = polePivot.localScale;
            // Only the y scale stretches the pole; x and z are kept.
            scale.y = poleLength;
            polePivot.localScale = scale;
        }

        private void UpdateJointPos()
        {
            var pos = Vector3.up * jointPoint;
            jointPivot.localPosition = pos;
        }

        private void UpdateFloorSize()
        {
            foreach (var floor in floors)
            {
                floor.SetGraphicScale(floorScale);
            }
        }

        private void Start()
        {
            // Seeds currentRotation from the scene so a save before any turn stores the placed
            // rotation.
            SetLocalRotation(jointPivot.localRotation);

            // Only true switch signals count, and signals during a turn are dropped rather than
            // queued.
            switchGimmickTarget.OnTriggered
                .TakeUntilDestroy(this)
                .Where(value => value)
                .Where(_ => !isOnRotating)
                .Subscribe(_ => { RotationFloor(); }); // アクティベートされたら回転するように実装
        }

        private void SetLocalRotation(Quaternion rotation)
        {
            jointPivot.localRotation = rotation;
            currentRotation = rotation;
        }
        
        /// <summary>
        /// jointPivot is turned, not this transform, so currentRotation tracks the jointPivot
        /// rotation.
        /// </summary>
        private void RotationFloor()
        {
            // 回転処理
            SetLocalRotation(jointPivot.localRotation);
            // Euler offset about local y, added through LocalAxisAdd; isClockWise picks the
            // positive angle.
            var axis = Vector3.up * (isClockWise ? rotationDegree : -rotationDegree);
            // Speed-based, so rotationSpeed is degrees per second: 90° at speed 1 takes 90
            // seconds.
            jointPivot.DOLocalRotate(axis, rotationSpeed, RotateMode.LocalAxisAdd)
                .SetSpeedBased(true)
                .OnCompleteAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // 回転終了
                    currentRotation = jointPivot.localRotation;
                    isOnRotating = false;
                });
            MasterAudio.PlaySoundAndForget(rotationSE);
            // Set in the same call that starts the tween and cleared only by its completion
            // callback.
            isOnRotating = true;
        }
    }
}
