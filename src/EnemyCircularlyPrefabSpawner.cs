/*
 * Enemy action that spawns pooled gadgets at points on an arc around the enemy, aimed toward the
 * detected player. OnActionStart computes every pose up front through Perform, and SpawnPrefabs
 * then releases them one by one, spread evenly over duration. When it finishes it sets completed,
 * which IsActionCompleted reports. OnActionEnd and OnDestroy cancel the pending delay, which ends
 * the loop early but still marks the action complete.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 円形に生成
    /// </summary>
    public class EnemyCircularlyPrefabSpawner : MonoBehaviour, IEnemyAction
    {
        [SerializeField] EnemyGadgetSpawnObject gadgetSpawnObject;
        [SerializeField] int numberOfSpawns = 1;
        [SerializeField] float radius = 1;
        [SerializeField] float centralAngle = 90;
        [SerializeField] float intervalAngle = 10;
        [SerializeField] float duration = 0.2f;
        [SerializeField] bool clockwise = true;
        /// <summary>
        /// Reused buffer of computed poses, cleared at the start of each run.
        /// </summary>
        List<(Vector3 position, Quaternion rotation)> positionAndRotationList = new List<(Vector3, Quaternion)>(8);
        [Inject] IDetectedPlayer detectedPlayer;
        [Inject] protected IEnemyGadgetPool gadgetPool;
        bool completed = false;
        CancellationTokenSource cancellationTokenSource;
        void IEnemyAction.OnActionStart()
        {
            completed = false;
            cancellationTokenSource = new CancellationTokenSource();
            SpawnPrefabs();
        }
        void IEnemyAction.OnActionUpdate()
        {

        }
        bool IEnemyAction.IsActionCompleted(out bool result)
        {
            // The result is always success; the return value only says whether spawning has
            // finished.
            result = true;
            return completed;
        }
        void IEnemyAction.OnActionEnd()
        {
            cancellationTokenSource?.Cancel();
            cancellationTokenSource = null;
        }

        /// <summary>
        /// Runs as async void, so callers learn that it has finished only through the completed
        /// field.
        /// </summary>
        public async void SpawnPrefabs()
        {
            positionAndRotationList.Clear();
            // The player's position at this moment fixes the aim for the whole burst.
            Perform(detectedPlayer.DetectedPlayer.Position, (position, rotation) =>
            {
                positionAndRotationList.Add((position, rotation));
            });

            var count = positionAndRotationList.Count;

            // The first spawn is immediate and the last lands at duration: 5 spawns over 0.2 s
            // give a 0.05 s gap, and a single spawn needs no wait.
            var intervalTime = count > 1 ? duration / (count - 1) : 0;

            for(int i=0; i<count;i++)
            {

                var list = positionAndRotationList[i];
                gadgetPool.SpawnGadgetFromPool(gadgetSpawnObject, list.position, list.rotation);

                // Skips the wait after the last spawn, so completion follows it directly.
                if (i == count - 1)
                {
                    break;
                }

                // The delay is truncated to whole milliseconds and follows scaled game time;
                // SuppressCancellationThrow returns true on cancellation, which ends the loop.
                if (await UniTask.Delay((int)(intervalTime * 1000), DelayType.DeltaTime, PlayerLoopTiming.Update, cancellationTokenSource.Token).SuppressCancellationThrow())
                {
                    break;
                }
            }
            completed = true;
        }
        void OnDestroy()
        {
            cancellationTokenSource?.Cancel();
        }
        void Perform(Vector3 targetPosition, System.Action<Vector3, Quaternion> action)
        {
            Vector3 current = transform.position;
            Vector3 v = targetPosition - current;
            v.y = 0;
            // Signed yaw in degrees from the enemy's forward to the flattened direction toward the
            // target, positive to the right as seen from above.
            float limit = Vector3.SignedAngle(transform.forward, v, Vector3.up);

            // The fan's centre is clamped so every spawn stays inside the central angle. Example:
            // centralAngle 90 with 3 spawns at 10 degrees gives intervalHalf 10, so the centre is
            // clamped to ±35 and the outer spawns reach at most ±45.
            float angle = centralAngle / 2.0f;
            float intervalHalf = intervalAngle * (numberOfSpawns - 1) / 2.0f;
            angle -= intervalHalf;
            // Starts at one edge of the fan: clockwise starts on the negative side and steps
            // positive, and the other direction does the reverse.
            float current_angle = Mathf.Clamp(limit, -angle, angle) + (clockwise ? -intervalHalf : intervalHalf);
            var intervalValue = clockwise ? intervalAngle : -intervalAngle;

            for (int i = 0; i < numberOfSpawns; ++i)
            {
                Quaternion rotate = transform.rotation * Quaternion.AngleAxis(current_angle, Vector3.up);
                // Each spawn sits radius units out along its rotated forward from the enemy,
                // facing away from it.
                Vector3 position = rotate * Vector3.forward * radius + current;
                action.Invoke(position, rotate);
                current_angle += intervalValue;
            }
        }
    }
}
