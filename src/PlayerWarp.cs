/*
 * Warps a non-leader player to the leader, or to any point given to TryWarp. The player is hidden
 * and a warp effect travels to the target at a set speed each frame. At the target, the landing
 * point is lifted above any other player standing there, and the player is placed and shown there.
 * TryWarp rejects calls while dead, on a ball or already warping. The warp input applies only
 * during play, for a non-leader player who is off camera. Afterwards the player gets invincibility
 * and starts blinking.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerWarp : MonoBehaviour, IPlayerWarp
    {
        [SerializeField, SoundGroup] private string warpSE = "";

        [SerializeField]
        private PlayerWrapper wrapper = null;

        [SerializeField]
        private GameObject warpEffectPrefab = null;
        [SerializeField]
        private PlayerInvincibleBlinker blinker = null;

        [Inject]
        private IPlayerGamingInput input = null;
        [Inject]
        private IPlayer player = null;
        [Inject]
        private IPlayerConditionSetter condition = null;
        [Inject]
        private IPlayerSettings settings = null;
        [Inject]
        private IPlayerCamera playerCamera = null;
        [Inject]
        private IPlayerList playerList = null;
        [Inject]
        private IMultiplayerLocationResolver locationResolver = null;
        [Inject]
        private IGameState gameState = null;

        private GameObject warpEffect = null;

        public bool IsOnWarp { get; private set; } = false;

        /// <summary>
        /// Being mid-warp is checked separately in TryWarp, not here.
        /// </summary>
        public bool CanWarp => !condition.IsDead && !wrapper.IsOnBall;

        /// <summary>
        /// ワープを試みる
        /// </summary>
        /// <param name="warpTo">ワープ先</param>
        public bool TryWarp(Vector3 warpTo)
        {
            // Returns true once the warp has started, not when it ends; callers see IsOnWarp stay
            // true until arrival.
            if (!CanWarp) return false;

            if (IsOnWarp) return false;

            // Tied to this object's destroy token, so the per-frame loop stops waiting if the
            // object is destroyed.
            WarpAsync(warpTo, this.GetCancellationTokenOnDestroy())
                .Forget();

            return true;
        }

        private void Start()
        {
            input.Warp.TakeUntilDestroy(this)
                .Where(x => x)
                .Where(_ => gameState.Current.Value == GameState.Playing)
                .Where(_ => !player.Condition.IsLeader)
                .Where(_ => !playerCamera.IsPlayerInViewport(player))
                .Subscribe(_ =>
                {
                    // Aims at the leader's position raised by half the player's height, then lets
                    // the resolver adjust that point.
                    Vector3 warpTo = playerList.GetLeader().Position
                                     + Vector3.up * (player.Height / 2f);

                    warpTo = locationResolver.ResolveWarpPoint(warpTo);

                    if (TryWarp(warpTo))
                    {
                        PlayerCharacterVoice.PlaySoundAndForget(player.Character, "Teleport");
                    }
                });
        }

        /// <summary>
        /// ワープ処理を行う
        /// </summary>
        private async UniTaskVoid WarpAsync(Vector3 warpTo, CancellationToken token)
        {
            // Set first so any TryWarp call while this runs is rejected.
            IsOnWarp = true;

            Vector3 warpFrom = player.Transform.position;

            // 非表示処理
            // プレイヤーは先に処理して、次フレームのUpdateにも入らないようにする
            player.SetPlayable(false);
            player.SetActive(false);

            if (warpEffect == null)
            {
                // Created once, as a child of the player, and reused on later warps.
                warpEffect = Instantiate(warpEffectPrefab, player.Transform);
            }
            // Detached so it stays at the start point and moves on its own while the player is
            // hidden.
            warpEffect.transform.SetParent(null);
            warpEffect.transform.position = warpFrom;
            warpEffect.SetActive(true);

            // ワープ先まで移動
            while (true)
            {
                Vector3 warpVector = warpTo - warpEffect.transform.position;
                // The step length is WarpSpeed times the frame time; with a speed of 20 and a
                // frame time of 0.016 that is 0.32 per frame.
                Vector3 velocity = warpVector.normalized * (settings.WarpSpeed * Time.deltaTime);
                float velocitySqrMagnitude = velocity.sqrMagnitude;

                // Snaps to the target when the remaining distance fits in one step or the step is
                // under 0.01 long (squared length 0.0001). This prevents overshooting and ends the
                // loop if the frame time is near zero. With a step of 0.32 and 0.3 left, it snaps.
                if (velocitySqrMagnitude <= 0.0001f ||
                    warpVector.sqrMagnitude <= velocitySqrMagnitude)
                {
                    warpEffect.transform.position = warpTo;
                    break;
                }

                warpEffect.transform.position += velocity;
                await UniTask.Yield(token);
            }

            // プレイヤーの貫通を解消してから配置する
            Vector3 resolvedPosition = ResolvePlayerPenetration(warpTo);

            // Parented back to the player and hidden so the next warp can reuse it.
            warpEffect.transform.SetParent(player.Transform);
            warpEffect.transform.localPosition = Vector3.zero;
            warpEffect.SetActive(false);

            // SetPositionした後にSetActive(true)しないとブロックに埋まって死ぬケースがある
            player.SetPosition(resolvedPosition);
            player.SetActive(true);
            player.SetPlayable(true);

            MasterAudio.PlaySoundAndForget(warpSE);

            // Cleared before invincibility starts, so a new warp may begin while the player is
            // still blinking.
            IsOnWarp = false;

            condition.SetInvincible(settings.InvincibleTimeOnWarp);
            blinker.StartBlink();
        }

        private Vector3 ResolvePlayerPenetration(Vector3 position)
        {
            int playerLayerMask = 1 << LayerMask.NameToLayer("Player");
            float rayLength = 5f;

            // Casts down from 5 units above the target, only against the Player layer and ignoring
            // triggers, to find another player at the landing spot.
            if (Physics.Raycast(position + Vector3.up * rayLength, Vector3.down, out RaycastHit hitInfo, rayLength, playerLayerMask,
                    queryTriggerInteraction: QueryTriggerInteraction.Ignore))
            {
                float spawnOffset = 0.5f;
                // Keeps x and z and lands 0.5 above the hit point; a target at y 2 with a player
                // top at 3.2 gives y 3.7.
                return new Vector3(position.x, hitInfo.point.y + spawnOffset, position.z);
            }

            return position;
        }

        private void OnDestroy()
        {
            if (warpEffect != null)
            {
                // The effect may be detached from the player mid-warp, so it is destroyed here
                // directly.
                Destroy(warpEffect);
                warpEffect = null;
            }
        }
    }
}
