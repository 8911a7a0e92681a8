using System.Linq;
using System.Threading;
using Animancer;
using Cysharp.Threading.Tasks;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Spawns a crown above a player and animates it onto a grounded point near that player. The
    /// crown is created through the Zenject container under this transform, given its owner, and
    /// moved by a per-frame async loop. Position follows an eased path from spawn point to landing
    /// point, plus a height from the curve. Only after landing does the crown become collectable
    /// and start its lifetime.
    /// </summary>
    public class DropCrownSpawner : MonoBehaviour, IDropCrownSpawner
    {
        [SerializeField]
        private DropCrown crownPrefab;
        [SerializeField]
        private GroundedCellPointResolver groundedPointResolver;
        [SerializeField]
        private AnimationCurve dropHeightCurve;
        [SerializeField]
        private float crownLifeTime = 5.0f;

        [SerializeField]
        private float dropHeight = 5.0f;
        [SerializeField]
        private float dropSpeed = 10.0f;


        /// <summary>
        /// Instantiating through the container fills the crown's injected fields, such as the
        /// leader updater.
        /// </summary>
        [Inject] private DiContainer container;

        private static readonly Vector3 SpawnOffset = new(0f, 2f, 0f);

        public DropCrown Spawn(IPlayer player)
        {
            var playerPos = player.Transform.position;
            // If the resolver returns no points, FirstOrDefault gives the world origin as the
            // landing point.
            var to = this.groundedPointResolver.GetPoints(playerPos, 1).FirstOrDefault();

            var spawnPosition = playerPos + SpawnOffset;
            var playerCrown = container.InstantiatePrefabForComponent<DropCrown>(crownPrefab, spawnPosition, Quaternion.identity, transform);
            playerCrown.SetOwnerPlayer(player);
            // The animation uses the crown's destroy token, so removing the crown stops the loop
            // at the next Yield.
            this.DropCrownAsync(playerCrown, spawnPosition, to, playerCrown.GetCancellationTokenOnDestroy()).Forget();

            return playerCrown;
        }

        private async UniTask DropCrownAsync(DropCrown crown, Vector3 from, Vector3 to, CancellationToken token)
        {
            var from_to = to - from;

            // 落下中はトリガーを無効化
            crown.SetIsTriggerEnable(false);

            //最大高度に到達するまでの時間
            var maxHightDuration = this.dropHeight / this.dropSpeed;

            //水平方向への移動
            var distanceXZ = (to - from).magnitude;
            // This uses the full 3D gap from spawn to landing point, including the height
            // difference.
            var duration = distanceXZ / this.dropSpeed;

            // Example: height 5 and speed 10 give 0.5 s, and an 8-unit gap gives 0.8 s, so the
            // drop lasts 0.8 s. The height time is a floor for short drops.
            duration = Mathf.Max(maxHightDuration, duration);
            var elapsedTime = 0.0f;
            while (elapsedTime < duration)
            {
                //進行度
                var progress = elapsedTime / duration;

                // Cubic ease-out makes the movement fast at first and slower near the landing
                // point.
                var easingValue = Easing.Cubic.Out(progress);

                //現在位置へを前後を移動
                var currentFrom_To = from_to * easingValue;

                //現在位置に高度を加算
                currentFrom_To += Vector3.up * (this.dropHeight * this.dropHeightCurve.Evaluate(progress));

                // The crown's position is set directly every frame, overriding any other movement
                // while it falls.
                crown.transform.position = from + currentFrom_To;

                //次のフレームまで待機
                await UniTask.Yield(token);
                // Time is added after the wait, so the first frame uses progress 0: the spawn
                // point plus the curve's starting height.
                elapsedTime += Time.deltaTime;
            }

            // 落下後にトリガーを有効化 + 有効時間設定
            crown.SetIsTriggerEnable(true);
            // The lifetime countdown starts at landing, not at spawn.
            crown.SetLifeTime(this.crownLifeTime);
        }
    }
}
