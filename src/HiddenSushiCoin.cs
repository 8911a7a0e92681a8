/*
 * Runs one hidden coin on the stage-select map: its trigger stays off until Show turns it on with
 * a sparkle, then reports players entering and leaving it as (coin id, player index) events for
 * other code to act on. Acquire switches the trigger off again and plays a one-second collect
 * sequence that ends with the disappear effect. AssignID should come before any trigger event,
 * since every event carries the stored id, which is 0 until assigned.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Gardador.SBW
{
    public class HiddenSushiCoin : MonoBehaviour
    {
        [SerializeField] private Collider triggerCollider;
        [SerializeField] private ParticleSystem sparkleEffect;
        [SerializeField] private GameObject coinModel;
        [SerializeField] private DOTweenAnimation coinTweenAnimation;
        [SerializeField] private GameObject disappearEffect;
        [SerializeField] private string coinSE = "SE_System_Item_App_D_01";
        [SerializeField] private string disappearSE = "SE_System_Item_App_E_01";

        /// <summary>
        /// Enter events also carry this coin's transform so listeners can anchor UI to the coin's
        /// position.
        /// </summary>
        private Subject<(int id, int playerIndex, Transform transform)> onEnterPlayer = new Subject<(int, int, Transform)>();
        private Subject<(int id, int playerIndex)> onExitPlayer = new Subject<(int, int)>();
        private int id;

        public IObservable<(int sushiCoinId, int playerId, Transform sushiCoinTransform)> OnEnterPlayer() => onEnterPlayer;
        public IObservable<(int sushiCoinId, int playerId)> OnExitPlayer() => onExitPlayer;

        public void AssignID(int id)
        {
            this.id = id;
        }

        public void Acquire()
        {
            triggerCollider.enabled = false;
            PlayAcquireEffect().Forget();
        }

        public void Show()
        {
            triggerCollider.enabled = true;
            sparkleEffect.Play();
        }

        private void Awake()
        {
            // Keeps the coin untouchable from the first frame; within this class only Show turns
            // the trigger on.
            triggerCollider.enabled = false;
        }

        private void Start()
        {
            // The coin model is hidden until the acquire sequence shows it for its one-second
            // animation.
            coinModel.SetActive(false);

            this.OnTriggerEnterAsObservable()
                .TakeUntilDestroy(this)
                .Where(hit => hit.tag == "Player")
                .Subscribe(collider =>
                {
                    var player = collider.GetComponent<IStageSelectMapPlayer>();

                    // Colliders tagged Player that lack the player component are ignored, so no
                    // event is sent for them.
                    if (player == null) return;

                    onEnterPlayer.OnNext((id, player.Index, transform));
                });

            this.OnTriggerExitAsObservable()
                .TakeUntilDestroy(this)
                .Where(hit => hit.tag == "Player")
                .Subscribe(collider =>
                {
                    var player = collider.GetComponent<IStageSelectMapPlayer>();

                    if (player == null) return;

                    onExitPlayer.OnNext((id, player.Index));
                });
        }

        private async UniTask PlayAcquireEffect()
        {
            Sound.SE.Play(coinSE);
            sparkleEffect.Stop();
            coinModel.SetActive(true);

            // If the coin is destroyed during the one-second wait, the wait is cancelled and the
            // lines after it never run, so the model stays visible and the disappear effect is not
            // shown.
            var cancellationToken = this.GetCancellationTokenOnDestroy();

            coinTweenAnimation.DORestart();
            await UniTask.Delay(TimeSpan.FromSeconds(1), cancellationToken: cancellationToken);

            coinModel.SetActive(false);
            Sound.SE.Play(disappearSE);
            disappearEffect.SetActive(true);
        }

        private void OnDestroy()
        {
            // Kills the coin tween when the object is destroyed so it does not keep animating a
            // destroyed target.
            coinTweenAnimation.DOKill();
        }
    }
}
