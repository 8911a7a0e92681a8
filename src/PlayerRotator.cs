/*
 * Turns the player's character toward a camera-relative input direction with angular smoothing.
 * Rotate gets the target yaw from the camera and input, takes a smoothing time from a curve
 * through RotationUtility, and eases the current yaw toward the target with SmoothDampAngle. The
 * angular velocity carried between frames is kept in a field, and Reset clears it.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ドリブル中の回転を制御するクラス
    /// </summary>
    public class PlayerRotator : MonoBehaviour
    {
        [SerializeField]
        private PlayerCharacterController controller = null;

        [Inject]
        private IPlayerCamera playerCamera = null;

        /// <summary>
        /// The angular velocity that SmoothDampAngle reads and updates on each Rotate call. It
        /// carries momentum from one call to the next until Reset zeroes it.
        /// </summary>
        private float rotationVelocity = 0f;

        /// <summary>
        /// 回転制御用の値をリセットする
        /// </summary>
        public void Reset()
        {
            // Called before a new rotation sequence so it does not inherit spin from the previous
            // one.
            rotationVelocity = 0f;
        }

        /// <summary>
        /// 回転の制御を行う
        /// </summary>
        /// <param name="curve">曲線</param>
        /// <param name="inputDirection">入力方向</param>
        public void Rotate(
            AnimationCurve curve,
            Vector2 inputDirection)
        {
            // With no input the yaw is left as is and the stored velocity is kept.
            if (inputDirection == Vector2.zero)
            {
                return;
            }
            // 曲線から回転スムーズ値を取得する
            float targetRotationY = GetTargetRotationY(inputDirection);

            float rotationSmooth = RotationUtility.GetRotationSmooth(
                controller.transform.forward,
                targetRotationY,
                curve);

            // 加速・減速しながら目標の回転に向かせる
            float rotateOnY = Mathf.SmoothDampAngle(
                controller.transform.eulerAngles.y,
                targetRotationY,
                ref rotationVelocity,
                rotationSmooth);

            // 回転させる
            controller.SetRotation(Quaternion.Euler(0f, rotateOnY, 0f));
        }

        /// <summary>
        /// 選択中の方角のRotationYを取得
        /// </summary>
        public float GetTargetRotationY(Vector2 inputDirection)
        {
            // Also used by the step action to turn input into a step direction without rotating
            // the character.
            return RotationUtility.GetTargetRotationY(playerCamera.Camera.transform, inputDirection);
        }

        private void OnDestroy()
        {
            this.playerCamera = null;
        }
    }
}
