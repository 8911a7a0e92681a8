/*
 * Draws pooled gauges that follow world-space targets on the root canvas. Add rents a gauge,
 * records it per target, and starts two subscriptions: one pushes fill values into the gauge, and
 * one moves it every LateUpdate to the target's world position plus an offset, converted into
 * canvas-local space. Remove returns the gauge to the pool and disposes both subscriptions. The
 * targets and subscriptions dictionaries share keys and are changed together.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UniRx.Toolkit;
using UniRx.Triggers;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    ///     時間制限のあるアイテムのゲージ描画クラス
    /// </summary>
    public class PlayerTimeLimitedItemGaugeView : MonoBehaviour
    {
        [SerializeField] private PlayerTimeLimitedItemGauge prefab;
        [SerializeField] private Vector3                    offset;

        // プレイヤーごとのゲージを保持し、管理する
        private Dictionary<Transform, PlayerTimeLimitedItemGauge> targets =
            new Dictionary<Transform, PlayerTimeLimitedItemGauge>();

        // ゲージごとの購読を保持し、非表示時に解除する
        private Dictionary<Transform, IDisposable> subscriptions =
            new Dictionary<Transform, IDisposable>();

        private Canvas   canvas;
        private GaugePool pool;

        /// <summary>
        /// Must run before Add, since Add uses the pool and its position updates use the canvas.
        /// </summary>
        private void Awake()
        {
            // ゲージを描画させるCanvasを取得する
            // NOTE：RootCanvasはルートCanvasなので、非表示になる可能性が低い
            canvas = GetComponentInParent<Canvas>()
                .rootCanvas;

            pool = new GaugePool(prefab, transform);
        }

        /// <summary>
        /// A second Add for a target that already has a gauge is ignored, including its new fill
        /// stream.
        /// </summary>
        public void Add(Transform target, IObservable<float> gaugeFillObservable)
        {
            // すでに描画されているゲージがあるかチェック
            if (targets.TryGetValue(target, out var gauge))
            {
                return;
            }

            // このオブジェクトのゲージを描画
            gauge = pool.Rent();

            // Both subscriptions below stop at the first value that arrives after the gauge's
            // object becomes inactive. This is the state a UniRx pool return leaves it in.
            targets.Add(target, gauge);

            // ゲージの描画処理を設定
            var fillSubscription = gaugeFillObservable
                .TakeWhile(_ => gauge.gameObject.activeSelf)
                .Subscribe(value =>
                {
                    gauge.Fill(value);
                });

            // ゲージの位置を更新
            var positionSubscription = this.LateUpdateAsObservable()
                .TakeWhile(_ => gauge.gameObject.activeSelf)
                .Subscribe(_ =>
                {
                    // Runs after other updates each frame, so the gauge tracks the target's latest
                    // position.
                    gauge.transform.localPosition =
                        canvas.WorldToLocalPoint(target.position + offset);
                });

            subscriptions[target] = new CompositeDisposable(fillSubscription, positionSubscription);
        }

        public void Remove(Transform target)
        {
            // 対象のゲージがあるか確認
            if (targets.TryGetValue(target, out PlayerTimeLimitedItemGauge gauge))
            {
                // 対象ゲージの非表示
                pool.Return(gauge);

                targets.Remove(target);

                if (subscriptions.TryGetValue(target, out var subscription))
                {
                    subscription.Dispose();
                    subscriptions.Remove(target);
                }
            }
        }

        /// <summary>
        /// When the pool is empty, it creates new gauges under the view's transform.
        /// </summary>
        public class GaugePool : ObjectPool<PlayerTimeLimitedItemGauge>
        {
            private PlayerTimeLimitedItemGauge prefab;
            private Transform                  parent;


            public GaugePool(PlayerTimeLimitedItemGauge prefab, Transform parent)
            {
                this.prefab = prefab;
                this.parent = parent;
            }

            protected override PlayerTimeLimitedItemGauge CreateInstance()
            {
                return Instantiate(prefab, parent);
            }
        }
    }
}
