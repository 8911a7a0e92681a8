/*
 * LightningStrikeBase supplies ground-point helpers: a random point near a player, or a random
 * point inside a strike area, found by downward raycasts against the Ground layer with the nearest
 * pathfinding node as fallback. LightningStrikeStandalone strikes while players stay in its areas.
 * Each frame it is idle, it draws several targets by weight, computes one point for each, hands
 * them to its LightningStrike, and then waits coolTime after the strike before it can fire again.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public abstract class LightningStrikeBase : MonoBehaviour
    {
        [Serializable]
        public class TargetWeight : ILotWeight
        {
            [SerializeField] 
            [Header("ターゲット")]
            private StrikeTarget target;
            [SerializeField]
            [Header("確率")]
            private float weight;
            
            public StrikeTarget Target => target;
            public float Weight => weight;
        }

        public enum StrikeTarget
        {
            Player,     // プレイヤー中心に指定半径内
            RandomPoint, // エリア内全域
        }

        /// <summary>
        /// プレイヤー中心を基準に指定半径内でランダムな座標を算出する
        /// </summary>
        protected Vector3 CalcPlayerStrikePoint(Transform target, float radius)
        {
            // Start from the target's position; the fallback snaps from this point, not from the
            // randomized one.
            var strikePoint = target.position;

            // レイ始点距離
            var maxDistance = 500f;
            // レイオフセット：Groundより上に飛ばしてモデルの突起部分に当たらないようにしている
            var offset = Vector3.up * 100;
            
            var layerMask = 1 << LayerMask.NameToLayer("Ground");
             
            // ターゲット中心に円状の表示を出してレイをとばす
            var circleCenter = strikePoint;
            // Random offset within radius on the XZ plane; for example, radius 3 puts the point at
            // most 3 units from the target horizontally.
            var randCircle = UnityEngine.Random.insideUnitCircle * radius;
            // The ray starts 100 above the offset point and reaches 500 down, so it covers heights
            // from 100 above to 400 below the target, ignoring triggers.
            if (Physics.Raycast(circleCenter + new Vector3(randCircle.x, 0f, randCircle.y) + offset, Vector3.down, out var hitInfo, maxDistance, layerMask, QueryTriggerInteraction.Ignore))
            {
                strikePoint = hitInfo.point;
            }
            else
            {
                // 近くのNodeから取得する
                strikePoint = AstarPath.active.GetNearest(strikePoint).position;
            }

            return strikePoint;
        }

        /// <summary>
        /// エリア範囲内から任意の座標を返す
        /// </summary>
        protected Vector3 CalcRandomStrikePoint(LightningStrikeArea[] areas)
        {
            var targetArea = areas.GetRandom();
            // エリアから地面に接しそうなランダムな座標を取得する
            return GetRandomGroundPointOnArea(targetArea);
        }
        
        /// <summary>
        /// 指定したエリア範囲内からランダムな地面に接した座標を返す
        /// </summary>
        protected Vector3 GetRandomGroundPointOnArea(LightningStrikeArea targetArea)
        {
            // Up to ten raycast tries come first; only if all of them miss does it fall back to
            // the node nearest a point on the area's top face.
            if (TryGetRandomGroundPointOnArea(targetArea, out var result))
            {
                return result;
            }
            
            // ナビメッシュから座標を取得してフォールバック
            return AstarPath.active.GetNearest(targetArea.GetRandomPointOnBounds()).position;
        }
        
        /// <summary>
        /// 任意のエリア範囲内からランダムな地面に接した座標を指定回数ループして返す
        /// </summary>
        protected bool TryGetRandomGroundPointOnArea(LightningStrikeArea targetArea, out Vector3 result)
        {
            result = Vector3.zero;
            var isSuccess = false;
            
            // 地面レイヤーとレイの始点距離
            var layerMask = 1 << LayerMask.NameToLayer("Ground");
            var maxDistance = 500f;
            
            // 最大取得距離よりユニットのシルエットが上にくると最大取得距離が伸びて飛ばないと地面がとれないので
            // 範囲の境界よりずっと上の位置からレイをとばしている
            var offset = Vector3.up * 100;
            
            const int LOOP_MAX = 10;
            // Each try uses a new random point from the area. The first hit ends the loop; after
            // ten misses, result stays Vector3.zero and false is returned.
            for (int i = 0; i < LOOP_MAX; i++)
            {
                var point = targetArea.GetRandomPointOnBounds() + offset;
                if (Physics.Raycast(point, Vector3.down, out var hitInfo, maxDistance, layerMask, QueryTriggerInteraction.Ignore))
                {
                    result = hitInfo.point;
                    isSuccess = true;
                    break;
                }
            }

            return isSuccess;
        }
    }

    public class LightningStrikeStandalone : LightningStrikeBase
    {
        // ターゲット選択割合
        [SerializeField] 
        private TargetWeight[] targetWeights;
        // 落雷サイズ
        [SerializeField] 
        private float strikeCircleSize;
        // プレイヤー対象の落雷範囲:半径
        [SerializeField] 
        private float playerStrikeOffsetRadius;
        // 同時発生数
        [SerializeField]
        private int numberOfSimultaneousOccurrences;
        // クールタイム
        [SerializeField]
        private float coolTime;
        [SerializeField]
        private LightningStrikeArea[] areas;
        [SerializeField]
        private LightningStrike striker;

        [Inject]
        private IGameState gameState;

        private InternalTimer coolTimer;
        private LightningStrikeTriggerArea triggerArea;

        private bool IsStandby
        {
            get
            {
                // Ready only when no strike is pending and the cooldown has ended, so the warning
                // delay plus coolTime separates one volley from the next.
                return !striker.IsActive &&
                       !coolTimer.IsActive &&
                       gameState.Current.Value != GameState.Restart;
            }
        }

        private void Awake()
        {
            coolTimer = new InternalTimer(this);
            triggerArea = new LightningStrikeTriggerArea(areas);
        }

        private void Start()
        {
            // The cooldown starts when the strike lands. The effect pool below matches
            // numberOfSimultaneousOccurrences, the point count CalcStrikePoints produces, so
            // Execute has one effect for each point.
            striker.OnStriked.TakeUntilDestroy(this).Subscribe(_ => coolTimer.Start(coolTime));
            // 雷の個数分生成しておく
            striker.SpawnEffects(numberOfSimultaneousOccurrences);
        }

        private void Update()
        {
            // Targets holds players reported since the last frame and is non-empty here, which the
            // Player case in CalcStrikePoints relies on.
            if (IsStandby && triggerArea.Targets.Any())
            {
                var points = CalcStrikePoints(numberOfSimultaneousOccurrences);
                striker.Execute(points, strikeCircleSize);
            }

            // Cleared every frame so that a player who leaves the areas stops counting.
            triggerArea.ClearTargets();
        }

        private void OnDestroy()
        {
            triggerArea.Dispose();
        }

        /// <summary>
        /// ランダムで堕とす座標を配列で複数取得
        /// </summary>
        private Vector3[] CalcStrikePoints(int strikeCount)
        {
            var points = new Vector3[strikeCount];
            for (int i = 0; i < strikeCount; i++)
            {
                // Each point draws its own target kind, so one volley can mix player points and
                // area points.
                var target = LotteryUtility.Lottery(targetWeights).Target;

                switch (target)
                {
                    case StrikeTarget.Player:
                    {
                        var player = triggerArea.Targets.GetRandom();
                        points[i] = CalcPlayerStrikePoint(player, playerStrikeOffsetRadius);
                        break;
                    }
                    case StrikeTarget.RandomPoint:
                    {
                        points[i] = CalcRandomStrikePoint(areas);
                        break;
                    }
                }
            }
            // A target value with no matching case leaves its slot at Vector3.zero.
            return points;
        }
    }
}
