/*
 * Drives one stone along a baked path. Start spawns the stone at distance zero with its collider
 * on and damage trigger off; the first Player-tagged stay in any activation trigger during Playing
 * swaps those and starts the rolling loop sound. Each later frame Update advances the travelled
 * distance, samples the path, spins the root by the distance rolled, turns the stone toward its
 * horizontal heading and moves it. At the path's end the colliders swap back and the stop sound
 * plays once.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class RollingStoneGimmick : MonoBehaviour
    {
        [SerializeField] private bool isShowGizmo;

        [SerializeField] private bool isLoop; // 道の最初から転がす
        [SerializeField] private float rollingSpeed = 5f;
        [SerializeField] private float rotationSmooth = 5f;

        [SerializeField] private TriggerEventObserver[] activationTriggers;

        [SerializeField] private RollingStone prefab;
        [SerializeField] private RollingStonePathCreator pathCreator;
        [SerializeField] private RollingStonePath path;

        [SerializeField, SoundGroup] private string rollingSE = "";
        [SerializeField, SoundGroup] private string stopSE = "";
        /// <summary>
        /// Holds the looping rolling sound so it can be stopped at the path's end and faded out on
        /// destroy.
        /// </summary>
        private readonly ManuallySoundPlayer soundPlayer = new();

        [Inject] private IGameState gameState;

        private RollingStone stoneInstance;

        private float currentWayDistance;
        private bool isActivated;
        private bool isCompleted;

        private void Start()
        {
            // 岩石をインスタンス化
            stoneInstance = Instantiate(prefab, transform);
            stoneInstance.transform.position = path.GetWayPointFromDistance(currentWayDistance);
            stoneInstance.SetTriggerActive(false);
            stoneInstance.SetColliderEnable(true);

            activationTriggers
                .Select(x => x.OnStay)
                .Merge()
                .TakeUntilDestroy(this)
                .Where(_ => !isActivated)
                .Where(_ => gameState.Current.Value == GameState.Playing) // このオブジェクトをActiveにしたタイミングではゲームが開始できていないので、ゲームの状態を見てActiveにする
                .Where(x => x.gameObject.CompareTag("Player"))
                .Subscribe(_ =>
                {
                    // isActivated is set first, so later OnStay events are filtered out and
                    // activation happens once.
                    isActivated = true;
                    stoneInstance.SetTriggerActive(true);
                    stoneInstance.SetColliderEnable(false);
                    soundPlayer.Play(rollingSE);
                }); // 外部トリガーで岩石を転がす
        }

        private void Update()
        {
            // ボタンが押されて岩石が動き出す
            if (!isActivated)
            {
                return;
            }

            if (isCompleted)
            {
                return;
            }

            // 移動
            var distanceDiff = rollingSpeed * Time.deltaTime;
            currentWayDistance += distanceDiff;

            // ループ
            if (isLoop)
            {
                // Modulo keeps the distance in [0, WayPointsDistance), so IsPathCompleted never
                // becomes true while looping.
                currentWayDistance %= path.WayPointsDistance;
            }

            var targetPos = path.GetWayPointFromDistance(currentWayDistance);

            var dir = targetPos;
            // The stone's own height is used so only horizontal heading steers the yaw; this runs
            // before the stone moves, giving the step about to be taken.
            dir.y = stoneInstance.transform.position.y; // 上下はずれるので除く
            dir = dir - stoneInstance.transform.position;

            // 岩石を回転
            var stoneDegree = distanceDiff / (2f * Mathf.PI * stoneInstance.Radius) * 360f;
            // Roll angle is distance over circumference times 360: speed 5 at 0.02 s moves 0.1,
            // and radius 0.5 gives about 11.5° per frame about the root's local x axis.
            stoneInstance.Root.localRotation *= Quaternion.Euler(stoneDegree, 0f, 0f);
            // A zero horizontal step cannot feed LookRotation, so the current rotation is kept.
            var targetRotation = dir != Vector3.zero
                ? Quaternion.LookRotation(dir, Vector3.up)
                : stoneInstance.transform.rotation;
            stoneInstance.transform.rotation =
                Quaternion.Slerp(stoneInstance.transform.rotation, targetRotation, rotationSmooth * Time.deltaTime);

            // 岩石を移動
            stoneInstance.transform.position = targetPos;

            // 終了判定
            if (IsPathCompleted())
            {
                // isCompleted makes Update return early from now on, so the stop sound plays once.
                isCompleted = true;
                stoneInstance.SetTriggerActive(false);
                stoneInstance.SetColliderEnable(true);

                soundPlayer.Stop();
                MasterAudio.PlaySoundAndForget(stopSE);
            }
        }

        private void OnDestroy()
        {
            soundPlayer.FadeOut();
        }

        private bool IsPathCompleted()
        {
            return path.WayPointsDistance <= currentWayDistance;
        }

        private void OnDrawGizmosSelected()
        {
            if (path == null)
            {
                return;
            }

            if (!isShowGizmo)
            {
                return;
            }

            // 座標のギズモ
            var radius = 0.1f;
            var pointColor = Color.blue;
            var lineColor = Color.red;
            // Blue spheres mark each waypoint and red lines join consecutive ones; the previous
            // gizmo colour is restored afterwards.
            var prevColor = Gizmos.color;
            for (var i = 0; i < path.WayPoints.Count; i++)
            {
                Gizmos.color = pointColor;
                var point = path.WayPoints[i];
                Gizmos.DrawSphere(point.Point, radius);

                var j = i - 1;
                if (0 <= j)
                {
                    Gizmos.color = lineColor;
                    Gizmos.DrawLine(path.WayPoints[j].Point, point.Point);
                }
            }

            Gizmos.color = prevColor;
        }

        private void FitPathToGround()
        {
            pathCreator.FitPathToGround();
        }

        private void Simulate()
        {
            // Replaces the serialized path with a new simulation using the prefab's radius.
            path = pathCreator.Simulate(prefab.Radius);
        }
    }
}
