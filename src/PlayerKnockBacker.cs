/*
 * Pushes the player by forcing a fixed velocity every physics step for a given time. KnockBack
 * runs the push as a coroutine held in knockBackDisposables, so a new knock-back or Cancel stops
 * the running one first. IsOnKnockBack and OnStarted report its state.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>プレイヤーの吹き飛ばし管理クラス</summary>
    public class PlayerKnockBacker : MonoBehaviour
    {
        /// <summary>プレイヤーのコントローラー</summary>
        [SerializeField]
        private PlayerCharacterController controller = default;

        /// <summary>吹き飛ばし処理を捨てる管理クラス</summary>
        private readonly CompositeDisposable knockBackDisposables = new CompositeDisposable();

        /// <summary>吹き飛ばし開始直後に通知するサブジェクト</summary>
        private readonly Subject<Unit> onStarted = new Subject<Unit>();

        /// <summary>吹き飛ばし中かどうか</summary>
        public bool IsOnKnockBack { get; private set; }

        /// <summary>吹き飛ばし開始直後に通知するストリーム</summary>
        public IObservable<Unit> OnStarted => onStarted;

        /// <summary>プレイヤーを吹き飛ばす</summary>
        /// <param name="force">押し出す力</param>
        /// <param name="duration">押し出し時間</param>
        public void KnockBack(Vector3 force, float duration)
        {
            // Clear stops any knock-back in progress but, unlike Dispose, leaves the container
            // usable for the new one.
            knockBackDisposables.Clear();

            IEnumerator DoKnockBack()
            {
                IsOnKnockBack = true;
                onStarted.OnNext(Unit.Default);

                var t = 0f;
                var wffu = new WaitForFixedUpdate();
                // Setting the velocity on each fixed step keeps other motion from overriding the
                // push; since the loop runs while t <= duration, a duration of 0 still applies the
                // force once.
                while (t <= duration)
                {
                    controller.SetVelocity(force);
                    t += Time.fixedDeltaTime;
                    yield return wffu;
                }

                IsOnKnockBack = false;
            }

            Observable
                .FromCoroutine(DoKnockBack)
                .Subscribe()
                .AddTo(knockBackDisposables);
        }

        /// <summary>吹き飛ばし処理を中断する</summary>
        public void Cancel()
        {
            knockBackDisposables.Clear();
            // A stopped coroutine never reaches its own reset of the flag, so it is cleared here.
            IsOnKnockBack = false;
        }

        private void OnDestroy()
        {
            knockBackDisposables.Dispose();
        }
    }
}
