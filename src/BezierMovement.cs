/*
 * Moves a GameObject along a quadratic Bézier curve from `from` through the pull of `half` to
 * `to`. It sets one position per frame until the duration has passed or the token is cancelled.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Threading;

namespace Gardador.SBW
{
    public class BezierMovement
    {
        public static async UniTask LerpThrowAsync(GameObject target, Vector3 from, Vector3 half, Vector3 to, float duration, CancellationToken token)
        {
            float startTime = Time.time;
            float rate = 0f;
            while (!token.IsCancellationRequested && rate < 1f)
            {
                float time = Time.time - startTime;
                rate = time / duration;
                // Vector3.Lerp clamps t to 0..1, so on the last frame, where rate passes 1, the
                // object lands exactly on `to`.
                target.transform.position = CalcLerpPoint(from, half, to, rate);
                await UniTask.Yield();
            }
        }

        private static Vector3 CalcLerpPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
        {
            // At t = 0.5 with p0 (0,0,0), p1 (1,2,0) and p2 (2,0,0), p01 is (0.5,1,0), p12 is
            // (1.5,1,0) and the result is (1,1,0).
            Vector3 p01 = Vector3.Lerp(p0, p1, t);
            Vector3 p12 = Vector3.Lerp(p1, p2, t);
            return Vector3.Lerp(p01, p12, t);
        }
    }
}
