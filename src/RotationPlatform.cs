/*
 * Spins a platform at a fixed rate around an axis given in its own local space while a rotatable
 * flag is on, carrying riders through the base class. The flag starts from isRotatableOnStart, is
 * flipped by the switch and is saved to or loaded from the area condition. A watcher plays or
 * fades the rotation sound whenever the flag changes.
 */
using UnityEngine;
using UniRx;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class RotationPlatform : PlatformGimmick, IAreaConditionSave
    {
        [SerializeField]
        private Vector3 localAngleAxis = Vector3.right;
        [SerializeField]
        private float rotationSpeed = 30.0f;

        [SerializeField]
        private Vector3 platformScale = Vector3.one;

        [SerializeField]
        [Header("最初から回転するか[スイッチ用の設定]")]
        private bool isRotatableOnStart;

        [SerializeField]
        private Transform scalingRoot;

        [SerializeField]
        private SwitchGimmickTarget switchGimmickTarget;

        [SerializeField]
        private UniqueObjectID uniqueObjectID;

        [SerializeField]
        [SoundGroup]
        private string rotationSE = "";

        private bool isRotatable;

        private ManuallySoundPlayer soundPlayer = new ManuallySoundPlayer();

        public void Save(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            // Creates and registers the condition entry on first save.
            if(areaCondition.TryGetGimmickCondition(id, out GimmickCondition gimmickCondition) == false)
            {
                gimmickCondition = new RotationPlatformCondition();
                areaCondition.TryAddGimmickCondition(id, gimmickCondition);
            }

            (gimmickCondition as RotationPlatformCondition).SetIsRotatable(isRotatable);
        }

        public void Load(AreaCondition areaCondition)
        {
            var id = uniqueObjectID.ID;

            if(areaCondition.TryGetGimmickCondition(id, out GimmickCondition gimmickCondition))
            {
                var condition = gimmickCondition as RotationPlatformCondition;
                isRotatable = condition.IsRotatable;
            }
        }

        protected override void Start()
        {
            isRotatable = isRotatableOnStart;

            switchGimmickTarget.OnTriggered
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    // XOR with the start setting: a true switch turns a spinning platform off and
                    // a still one on.
                    isRotatable = value ^ isRotatableOnStart;
                });

            // ObserveEveryValueChanged checks the field each frame and also emits its first value,
            // so the sound starts at once on a platform that begins rotating.
            this.ObserveEveryValueChanged(x => x.isRotatable)
                .TakeUntilDestroy(this)
                .Subscribe(value =>
                {
                    if(value)
                    {
                        soundPlayer.Play(rotationSE);
                    }
                    else
                    {
                        soundPlayer.FadeOut();
                    }
                });

            base.Start();
        }

        protected override void FixedUpdate()
        {
            if(isRotatable)
            {
                // The local axis is converted each step, so it follows the platform's current
                // rotation.
                var rotationAxis = transform.TransformDirection(localAngleAxis);
                // rotationSpeed is degrees per second: 30 at a 0.02 step turns 0.6 degrees.
                var rotation = Quaternion.AngleAxis(rotationSpeed * Time.fixedDeltaTime, rotationAxis) * transform.rotation;
                body.MoveRotation(rotation);
            }
            // Riders are carried even when not rotating, using the body's current velocities.
            base.FixedUpdate();
        }

        private void OnDestroy()
        {
            soundPlayer.FadeOut();
        }

        private void UpdatePlatformScale()
        {
            scalingRoot.localScale = platformScale;
        }
    }
}
