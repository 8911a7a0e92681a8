/*
 * Orbits a camera around a target on a sphere. Start seeds the smoothed values from the serialized
 * angles, height and distance. Each Update moves those values toward the current settings,
 * recomputes the orbit position and aims the camera at the target's raised centre. SetRotationY
 * and SetDistance change the settings that Update reads.
 */
using UnityEngine;
namespace Gardador.SBW
{
    /// <summary>
    /// Player を見るカメラ
    /// </summary>
    public class LookAtCamera : MonoBehaviour, ILookAtCamera
    {
        [SerializeField]
        private Transform target;

        [SerializeField]
        private Camera controlCamera;

        [SerializeField]
        private Vector3 freeLookRotation = new Vector3(0.0f, 0.0f, 0.0f);

        [SerializeField]
        private float height = 0.0f;

        [SerializeField]
        private float distance = 0.0f;

        [SerializeField]
        private Vector3 rotation = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary> 目標距離</summary>
        private float targetDistance = 0;

        /// <summary> 目標位置</summary>
        private Vector3 targetPosition;

        /// <summary> 目標回転</summary>
        private Vector3 targetRotation;

        /// <summary> 目標自由回転</summary>
        private Vector3 targetFree;

        /// <summary> 目標高さ</summary>
        private float targetHeight;

        public Camera Camera
        {
            get { return controlCamera; }
        }
        public Vector3 Rotation
        {
            get { return rotation; }
        }

        /// <summary>
        /// カメラのY軸回転を設定
        /// </summary>
        /// <param name="value"></param>
        public void SetRotationY(float value)
        {
            rotation.y = value;
        }

        /// <summary>
        /// カメラの距離設定
        /// </summary>
        /// <param name="distance"></param>
        public void SetDistance(float distance)
        {
            this.distance = distance;
        }


        // Use this for initialization
        void Start()
        {
            targetDistance = distance;
            targetRotation = rotation;
            targetFree = freeLookRotation;
            targetHeight = height;

            // 球の中心点 
            Vector3 ball_center = target.position + Vector3.up * targetHeight;

            // 球座標
            Vector3 ball_offset = Vector3.zero;
            // Spherical offset, with the degree angles converted to radians: pitch x lifts the
            // offset and shortens its horizontal part, and yaw y swings it around. With rotation
            // (0,0,0), distance 5 and height 1 the camera sits at target + (0, 1, -5); yaw 90
            // gives target + (5, 1, 0).
            ball_offset.x += Mathf.Sin(targetRotation.y * 0.0174532925f) * Mathf.Cos(targetRotation.x * 0.0174532925f) * targetDistance;
            ball_offset.z += -Mathf.Cos(targetRotation.y * 0.0174532925f) * Mathf.Cos(targetRotation.x * 0.0174532925f) * targetDistance;
            ball_offset.y += Mathf.Sin(targetRotation.x * 0.0174532925f) * targetDistance;
            targetPosition = ball_center + ball_offset;
        }


        /// <summary>
        /// 更新
        /// </summary>
        void Update()
        {
            // The blend factor is deltaTime * 10000 clamped to 0..1. At 60 fps (0.0167 s) it is 1,
            // so the smoothed values reach their settings in the same frame.
            float pPerspectiveSpeed = Mathf.Clamp01((Time.deltaTime * 100.0f) / 0.01f);
            float pHeightSpeed = Mathf.Clamp01((Time.deltaTime * 100.0f) / 0.01f);
            targetRotation = Vector3.Lerp(targetRotation, rotation, pPerspectiveSpeed);
            targetFree = Vector3.Lerp(targetFree, freeLookRotation, pPerspectiveSpeed);
            targetHeight = Mathf.Lerp(targetHeight, height, pHeightSpeed);

            // Smoothing runs before this check, so the values keep following their settings even
            // while no target is set.
            if (target == null)
                return;

            // 球の中心点 
            Vector3 ball_center = target.position + Vector3.up * targetHeight;

            // 球座標
            Vector3 ball_offset = Vector3.zero;
            // Unlike Start, the offset uses distance directly, so a SetDistance call takes effect
            // on the next frame.
            ball_offset.x += Mathf.Sin(targetRotation.y * 0.0174532925f) * Mathf.Cos(targetRotation.x * 0.0174532925f) * distance;
            ball_offset.z += -Mathf.Cos(targetRotation.y * 0.0174532925f) * Mathf.Cos(targetRotation.x * 0.0174532925f) * distance;
            ball_offset.y += Mathf.Sin(targetRotation.x * 0.0174532925f) * distance;
            targetPosition = ball_offset + ball_center;

            controlCamera.transform.position = targetPosition;
            // The up vector is tilted around Z by targetRotation.z to roll the view. Rotate then
            // adds targetFree in the camera's local space on top of the look direction.
            controlCamera.transform.LookAt(ball_center, Quaternion.Euler(0, 0, targetRotation.z) * Vector3.up);
            controlCamera.transform.Rotate(targetFree);
        }
    }
}
