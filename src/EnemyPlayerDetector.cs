/*
 * Decides which living player an enemy has noticed. RefreshDetectPlayer gathers players inside a
 * range picked by GetDistance and sorts them nearest first. It then either takes the first one
 * outright when the enemy is already alert, or the first that passes a view-cone and line-of-sight
 * test. The pick is stored in detectedPlayer, which widens the next range, is exposed through
 * IDetectedPlayer and Within, and can be set from outside. Each freeze hit starts a countdown
 * during which detection acts as if always on.
 */
using System.Collections.Generic;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
namespace Gardador.SBW
{
    public class EnemyPlayerDetector : MonoBehaviour, IEnemyPlayerDetector, IDetectedPlayer
    {
        [FormerlySerializedAs("distance")]
        [SerializeField]
        [Tooltip("プレイヤー探知距離")]
        private float idleDistance = 3;
        [SerializeField]
        [Tooltip("水平探知角度")]
        [Range(0, 360)]
        private float horizontalAngle = 120;

        [SerializeField]
        [Tooltip("垂直探知角度")]
        [Range(0, 180)]
        private float verticalAngle = 30;
        [SerializeField]
        [Tooltip("発見状態での探知距離")]
        private float detectiveDistance = 10;
        [SerializeField]
        [Tooltip("常に発見状態")]
        private bool detectAlways;
        [SerializeField]
        [Tooltip("自身が地上にいる場合のみ")]
        private bool inGroundOnly = true;
        [SerializeField]
        [Tooltip("障害物のレイヤー")]
        private LayerMask obstacleLayerMask;
        [SerializeField]
        [Tooltip("プレイヤーのレイヤー")]
        private LayerMask playerLayerMask;
        [SerializeField]
        [Tooltip("レイキャスト開始位置Y座標オフセット")]
        private float rayOffsetY = 1;
        [SerializeField]
        [Tooltip("レイキャストのプレイヤーY座標オフセット")]
        private float playerOffsetY = 1;

        [Inject]
        private IPlayerList playerList;
        [Inject]
        private ILocomotorState locomotorState;
        [Inject]
        private ILocomotorAgent agent;
        [Inject]
        private IEnemyFreezable freezable;

        [SerializeField]
        private float iceBallHitDetectDuration = 5.0f;

        /// <summary>
        /// Pairs of player and squared distance, kept in ascending distance order and rebuilt on
        /// every refresh.
        /// </summary>
        private List<System.ValueTuple<IPlayer, float>> detectablePlayers = new List<System.ValueTuple<IPlayer, float>>(4);
        private IPlayer detectedPlayer;
        /// <summary>
        /// Set to the full duration by each freeze hit and lowered every frame; only a positive
        /// value counts, so going below zero is harmless.
        /// </summary>
        private float iceBallHitDetectElapsedTime = 0;

        /// <summary>
        /// Precedence: always-detect and an active freeze window give a practically unlimited
        /// 10000; otherwise the idle range applies until a player is held, then the detective
        /// range.
        /// </summary>
        private float GetDistance()
        {
            if(detectAlways)
            {
                return 10000f;
            }
            
            if(iceBallHitDetectElapsedTime > 0)
            {
                return 10000f;
            }

            if (detectedPlayer == null)
            {
                return idleDistance;
            }
            return detectiveDistance;
        }

        private void Start()
        {
            freezable.OnAddFreezeAmount()
                .Subscribe(_ =>
                {
                    iceBallHitDetectElapsedTime = iceBallHitDetectDuration;
                })
                .AddTo(this);

            this.UpdateAsObservable()
                .Subscribe(_ => {
                    iceBallHitDetectElapsedTime -= Time.deltaTime;
                })
                .AddTo(this);
        }

        IPlayer IEnemyPlayerDetector.RefreshDetectPlayer()
        {
            // The previous pick is saved and the field cleared first, so any early return below
            // leaves the enemy holding no player.
            IPlayer preDetectedPlayer = this.detectedPlayer;
            float distance = GetDistance();

            this.detectedPlayer = null;

            // An airborne enemy with inGroundOnly sees nobody, unless detectAlways overrides it.
            if (!detectAlways && inGroundOnly && !locomotorState.Grounded)
            {
                return null;
            }
            if (distance == 0)
            {
                return null;
            }

            ReferenceDetectablePlayers(agent.Position, distance, preDetectedPlayer);

            if (this.detectablePlayers.Count == 0)
            {
                return null;
            }
            // ダメージを受けたなど、プレイヤーを発見していたら
            // もしくは目の前のプレイヤーを検知済みプレイヤーとして追加する
            if (preDetectedPlayer != null || detectAlways || iceBallHitDetectElapsedTime > 0)
            {
                // Alert enemies skip the cone and raycast. Because the previously held player is
                // sorted last, any other player in range wins, e.g. previous at 2 m and another at
                // 8 m gives the other; the previous one is kept only when alone in range.
                this.detectedPlayer = this.detectablePlayers[0].Item1;
                return this.detectedPlayer;
            }

            // Otherwise the nearest player that is inside the view cone and visible is taken.
            foreach (var detectablePlayer in this.detectablePlayers)
            {
                if (IsPlayerCurrentDetectRangeWithIn(detectablePlayer.Item1))
                {
                    this.detectedPlayer = detectablePlayer.Item1;
                    return this.detectedPlayer;
                }
            }

            return null;
        }

        private void ReferenceDetectablePlayers(Vector3 position, float distance, IPlayer preDetectedPlayer)
        {
            this.detectablePlayers.Clear();

            // Squared values avoid square roots: a range of 3 becomes 9, so a player offset by (2,
            // 0, 2), squared distance 8, stays in.
            float distanceSqrt = distance * distance;

            IReadOnlyList<IPlayer> players = playerList.Players;
            for (int i = 0; i < players.Count; i++)
            {
                var player = players[i];
                if (player.Condition.IsDead)
                {
                    continue;
                }

                float sqrMagnitude = (player.Position - position).sqrMagnitude;
                if (distanceSqrt < sqrMagnitude)
                {
                    continue;
                }

                // The held player gets float.MaxValue so it sorts after every other candidate.
                if (preDetectedPlayer != null && player == preDetectedPlayer)
                {
                    sqrMagnitude = float.MaxValue;
                }

                AddDetectablePlayer(player, sqrMagnitude);
            }
        }

        /// <summary>
        /// Insertion sort: the new entry goes before the first strictly larger one, so equal
        /// distances keep arrival order and float.MaxValue entries are appended.
        /// </summary>
        private void AddDetectablePlayer(IPlayer player, float sqrMagnitude)
        {
            if(this.detectablePlayers.Count == 0)
            {
                this.detectablePlayers.Add((player, sqrMagnitude));
                return;
            }
            // 近い順に挿入
            for (int i = 0; i < this.detectablePlayers.Count; i++)
            {
                if (sqrMagnitude < this.detectablePlayers[i].Item2)
                {
                    this.detectablePlayers.Insert(i, (player, sqrMagnitude));
                    return;
                }
            }

            this.detectablePlayers.Add((player, sqrMagnitude));
        }

        private bool IsPlayerCurrentDetectRangeWithIn(IPlayer player)
        {
            Vector3 playerDirection = player.Position - agent.Position;
            Vector3 forwardDirection = agent.Rotation * Vector3.forward;

            // 接近している場合は、向きを無視
            Vector3 targetDirection = playerDirection.sqrMagnitude < 0.01f ? forwardDirection : playerDirection.normalized;

            Vector3 upDirection = agent.Rotation * Vector3.up;
            // Horizontal test, measured in the plane perpendicular to the agent's up;
            // horizontalAngle is the full cone width, so 120 allows up to 60 degrees either side.
            float angle = Vector3.Angle(
                Vector3.ProjectOnPlane(forwardDirection, upDirection),
                Vector3.ProjectOnPlane(targetDirection, upDirection));
            if (angle > this.horizontalAngle / 2f)
            {
                return false;
            }

            Vector3 rightDirection = agent.Rotation * Vector3.right;
            float angleVertical = Vector3.Angle(
                Vector3.ProjectOnPlane(forwardDirection, rightDirection),
                Vector3.ProjectOnPlane(targetDirection, rightDirection));
            // In the forward/up plane the angle can reach 180 for a target behind; folding values
            // past 90 to their difference from 180 turns 150 into 30, so only elevation is
            // measured.
            angleVertical = angleVertical <= 90 ? angleVertical : Mathf.Abs(angleVertical - 180);

            if (angleVertical > this.verticalAngle / 2f)
            {
                return false;
            }

            // The ray runs between raised points on both bodies, each lifted by its own Y offset.
            Vector3 vec0 = agent.Position;
            vec0.y += rayOffsetY;
            Vector3 vec1 = player.Position;
            vec1.y += playerOffsetY;

            Vector3 rayDirection = (vec1 - vec0).normalized;

            // The ray is only idleDistance long and includes triggers; hitting nothing, or hitting
            // something on a player layer first, counts as a clear line of sight.
            if (Physics.Raycast(new Ray(vec0, rayDirection), out RaycastHit rayHit, this.idleDistance, this.obstacleLayerMask | this.playerLayerMask, QueryTriggerInteraction.Collide) &&
                (this.playerLayerMask & (1 << rayHit.collider.gameObject.layer)) == 0)
            {// 障害物としてなにかにあたっている かつ そのオブジェクトがプレイヤーのレイヤーのオブジェクトではない
                return false;
            }

            return true;
        }

        IPlayer IDetectedPlayer.DetectedPlayer => this.detectedPlayer;

        /// <summary>
        /// True while the held player is alive and closer than the current GetDistance range,
        /// measured from this transform.
        /// </summary>
        public bool Within()
        {
            if (this.detectedPlayer == null)
            {
                return false;
            }
            if (detectedPlayer.Condition.IsDead)
            {
                return false;
            }
            float distance = GetDistance();
            return ((detectedPlayer.Position - transform.position).sqrMagnitude < distance * distance);
        }

        /// <summary>
        /// A player set here is treated as previously held on the next refresh, so it bypasses the
        /// cone test while in range.
        /// </summary>
        public void SetDetectedPlayer(IPlayer player)
        {
            this.detectedPlayer = player;
        }

        private void OnDestroy()
        {
            this.detectablePlayers.Clear();
            this.detectedPlayer = null;
        }
    }
}
