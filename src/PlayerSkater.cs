/*
 * Switches the player's movement values while skating and plays a sound when skating movement
 * starts. At Start it adds a move-speed multiplier that stays registered, then checks each frame
 * whether skating is on. It sets that multiplier and the movement and orientation sharpness to the
 * ice or normal settings values to match. A second check compares horizontal speed from frame to
 * frame and plays the skate sound when speed rises across the threshold while skating.
 */
using UniRx;
using UnityEngine;
using Zenject;
using DarkTonic.MasterAudio;

namespace Gardador.SBW
{
    public class PlayerSkater : MonoBehaviour
    {
        [SerializeField, SoundGroup] private string skateSE = "";
        
        [SerializeField]
        private float speedThresholdAsStartMoving = 0;

        [SerializeField]
        private PlayerCharacterController controller = null;

        [Inject]
        private IPlayerSkatingCondition skatingCondition = null;
        [Inject]
        private IPlayerParametersSetter playerParameters = null;
        [Inject]
        private IPlayerSettings playerSettings = null;

        private void Start()
        {
            // This multiplier object is kept by the closure below, so changing its Value changes
            // MoveSpeed without adding or removing multipliers.
            FlexibleParameter.Multiplier moveSpeedMultiplier = new FlexibleParameter.Multiplier(1);
            playerParameters.MoveSpeed.AddMultiplier(moveSpeedMultiplier);

            // 滑り状態に入ったときのパラメータ変更
            this.ObserveEveryValueChanged(_ => skatingCondition.IsOnSkating).TakeUntilDestroy(this)
                .Subscribe(isOnSkating =>
                {
                    // 移動速度は掛け算
                    moveSpeedMultiplier.Value = isOnSkating
                        ? playerSettings.MoveSpeedMultiplierOnIce
                        : 1f;

                    float movementSharpness = isOnSkating
                        ? playerSettings.StableMovementSharpnessOnIce
                        : playerSettings.StableMovementSharpness;
                    playerParameters.SetMovementSharpness(movementSharpness);

                    float orientationSharpness = isOnSkating
                        ? playerSettings.OrientationSharpnessOnIce
                        : playerSettings.OrientationSharpness;
                    playerParameters.SetOrientationSharpness(orientationSharpness);
                });

            this.ObserveEveryValueChanged(x => controller.HorizontalSpeed).TakeUntilDestroy(this)
                .Pairwise()
                .Where(pair => pair.Previous < speedThresholdAsStartMoving && speedThresholdAsStartMoving <= pair.Current)
                .Where(_ => skatingCondition.IsOnSkating)
                .Subscribe(_ =>
                {
                    // 音鳴らす
                    MasterAudio.PlaySoundAndForget(skateSE);
                });
        }
    }
}
