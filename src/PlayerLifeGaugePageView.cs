/*
 * Creates, tracks and destroys an on-screen life gauge element for each player, keyed by the
 * condition's ID. Add instantiates an element, binds it to the condition's HP stream through a
 * BindData entry, and starts building a character preview whose render texture is shown in the
 * element. Remove disposes that entry, which ends the HP subscription and destroys the element.
 * The BindData list is the only state, and it holds at most one entry per ID.
 */
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class PlayerLifeGaugePageView : Page
    {
        [SerializeField] private PlayerLifeGaugeElement prefab;
        [SerializeField] private Transform              root;
        [SerializeField] private Vector3                previewOffset;

        [Inject] private ILifeGaugePreviewGenerator lifeGaugePreviewGenerator;

        private readonly List<BindData> dataList = new List<BindData>();

        public Vector3 PreviewOffset => previewOffset;


        /// <summary>
        /// When the ID is already bound, the existing element is returned unchanged, and the new
        /// slot, condition and sprite are ignored.
        /// </summary>
        public PlayerLifeGaugeElement Add(EquipmentSlot equipmentSlot, IPlayerCondition condition, Sprite gaugeSprite)
        {
            int id = condition.ID;

            BindData data = GetData(id);

            if (data != null)
            {
                return data.Element;
            }

            PlayerLifeGaugeElement element = Instantiate(prefab, root);

            dataList.Add(new BindData(id, condition, element));

            element.SetGaugeSprite(gaugeSprite);

            // Previews are spread along x by ID: with an offset x of 10, ID 2 is placed at x = 20
            // and ID 0 at x = 0, while y and z keep their configured values.
            Vector3 position = previewOffset;
            position.x = id * position.x;

            ILifeGaugePreviewSetter previewSetter = lifeGaugePreviewGenerator.Generate(position);

            // Preview creation is not awaited, so the render texture is read and assigned right
            // after creation starts, before it has completed.
            UniTask generate = previewSetter.CreateAsync(id, equipmentSlot);

            generate.Forget();

            element.SetPlayerRawImage(previewSetter.RenderTexture);

            return element;
        }


        /// <summary>
        /// An unknown ID is ignored.
        /// </summary>
        public void Remove(int id)
        {
            BindData data = GetData(id);

            if (data != null)
            {
                dataList.Remove(data);

                data.Dispose();
            }
        }

        private BindData GetData(int id)
        {
            return dataList.Where(x => x.Id == id)
                .FirstOrDefault();
        }

        /// <summary>
        /// Binds one player's condition to its element. prevHp is captured at construction, so the
        /// first emitted value is compared against the HP at bind time.
        /// </summary>
        private class BindData : System.IDisposable
        {
            private readonly CompositeDisposable disposables = new CompositeDisposable();

            public int                    Id        { get; }
            public IPlayerCondition       Condition { get; }
            public PlayerLifeGaugeElement Element   { get; }

            public BindData(int id, IPlayerCondition condition, PlayerLifeGaugeElement element)
            {
                Id        = id;
                Condition = condition;
                Element   = element;

                int prevHp = condition.Hp.Value;

                condition.Hp
                    .DistinctUntilChanged()
                    .Subscribe(value =>
                    {
                        // The damage animation plays only when HP falls. Repeats are filtered out
                        // above, and a rise just redraws the gauge. For example, 5 then 3 plays
                        // it, but 3 then 4 does not.
                        if (prevHp > value)
                        {
                            element.PlayDamageAnimation();
                        }

                        // Stores the latest HP for the next comparison.
                        prevHp = condition.Hp.Value;

                        element.SetGauge(value, condition.MaxHp);
                    })
                    .AddTo(disposables);
            }

            public void Dispose()
            {
                // Disposing first stops HP updates before the element's object is destroyed.
                disposables.Dispose();

                Object.Destroy(Element.gameObject);
            }
        }
    }
}
