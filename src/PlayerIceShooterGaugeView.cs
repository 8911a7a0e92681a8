/*
 * Keeps one gauge element per player ID. Add instantiates the prefab under root and wraps it in a
 * BindData that follows the shooter's remaining bullets and the element's LateUpdate. Remove
 * disposes those subscriptions and destroys the element. Each gauge is moved every frame to its
 * target's world position, plus the element's offset, mapped onto the canvas.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Gardador.SBW
{
    public class PlayerIceShooterGaugeView : MonoBehaviour, IPlayerIceShooterGaugeView
    {
        [SerializeField]
        private PlayerIceShooterGaugeElement prefab;
        [SerializeField]
        private Transform root;

        /// <summary>
        /// Owns one element and its subscriptions; Dispose ends both.
        /// </summary>
        private class BindData : System.IDisposable
        {
            public int Id { get; }
            public Transform Target { get; }
            public IPlayerIceShooter PlayerIceShooter { get; }
            public PlayerIceShooterGaugeElement Element { get; }
            private readonly CompositeDisposable disposables = new CompositeDisposable();

            public BindData(
                int id,
                Transform target,
                IPlayerIceShooter playerIceShooter,
                PlayerIceShooterGaugeElement element,
                Canvas canvas)
            {
                Id = id;
                Target = target;
                PlayerIceShooter = playerIceShooter;
                Element = element;

                var bulletRemaining = playerIceShooter.BulletRemaining;
                var gaugePartition = element.GaugePartition;
                var offset = element.Offset;

                // Polls RemainingInternal each frame, emits only on change, and scales the value
                // by MaxCount into the range 0 to 1. The stream also stops if the element is
                // destroyed.
                bulletRemaining.ObserveEveryValueChanged(x => x.RemainingInternal)
                    .TakeUntilDestroy(element)
                    .DistinctUntilChanged()
                    .Select(value => value / bulletRemaining.MaxCount)
                    .Select(value => Mathf.Clamp(value, 0f, 1f))
                    .Subscribe(
                        value =>
                        {
                            // Images show only while the ratio is below 1, so a full gauge is
                            // hidden.
                            element.SetEnableImage(value < 1);
                            // With gaugePartition 4 and a ratio of 0.6, the main gauge gets
                            // (int)2.4 / 4 = 0.5 while the charge gauge shows the exact 0.6.
                            element.SetGaugeFillAmount((int)(value * gaugePartition) / (float)gaugePartition);
                            element.SetChargeGaugeFillAmount(value);
                        })
                    .AddTo(disposables);

                element.LateUpdateAsObservable()
                    .TakeUntilDestroy(element)
                    .Subscribe(_ =>
                    {
                        // Runs in LateUpdate so the gauge follows the target after it has moved
                        // this frame.
                        element.transform.localPosition = CanvasExtensions.WorldToLocalPoint(canvas, Target.position + offset);
                    })
                    .AddTo(disposables);
            }

            /// <summary>
            /// Stops the subscriptions before destroying the element, and destroys it only if Unity
            /// still reports it alive.
            /// </summary>
            public void Dispose()
            {
                disposables.Dispose();
                if (Element != null)
                {
                    Object.Destroy(Element.gameObject);
                }
            }
        }

        private List<BindData> dataList = new List<BindData>();

        /// <summary>
        /// A repeated ID is ignored, so the first binding for that ID is kept.
        /// </summary>
        public void Add(int id, Transform target, IPlayerIceShooter playerIceShooter, Canvas canvas)
        {
            if (dataList.Exists(x => x.Id == id))
            {
                return;
            }

            var element = Instantiate(prefab, root);
            dataList.Add(new BindData(id, target, playerIceShooter, element, canvas));
        }

        /// <summary>
        /// An unknown ID does nothing; a known one is taken out of the list before its binding is
        /// disposed.
        /// </summary>
        public void Remove(int id)
        {
            var data = GetData(id);
            if (data != null)
            {
                dataList.Remove(data);
                data.Dispose();
            }
        }

        private BindData GetData(int id) { return dataList.Where(x => x.Id == id).FirstOrDefault(); }
    }
}
