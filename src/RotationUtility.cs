/*
 * Helpers for turning a character toward stick input relative to the camera's yaw.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public static class RotationUtility
    {
        public static float GetTargetRotationY(Transform camera, Vector2 inputDirection)
        {
            var inputDirection3 = new Vector3(inputDirection.x, 0.0f, inputDirection.y);
            // Atan2(x, z) measures the heading from forward. Input (1, 0) gives 90°, and a camera
            // yawed by 30° makes it 120°.
            return Mathf.Atan2(inputDirection3.x, inputDirection3.z) * Mathf.Rad2Deg +
                     camera.eulerAngles.y;
        }

        public static float GetRotationSmooth(Vector3 forward, float targetRotation, AnimationCurve curve)
        {
            // The clamp keeps rounding in the dot product from pushing Acos past ±1, which would
            // return NaN.
            float radian = Mathf.Acos(
                Mathf.Clamp(
                    Vector3.Dot(Quaternion.Euler(0f, targetRotation, 0f) * Vector3.forward, forward),
                    -1f,
                    1f
                )
            );
            // The angle between the two headings, from 0 to π, maps to 0..1 for the curve, so a
            // quarter turn of π/2 reads 0.5.
            float time = Mathf.InverseLerp(0f, Mathf.PI, radian);
            return curve.Evaluate(time);
        }
    }
}
