/*
 * Keeps one life gauge per player on the page. Initialize subscribes to the model's player added
 * and removed events, and Start adds gauges for players already present. Each gauge gets its
 * equipment preview, a sprite chosen by max HP, and the player's ability icons. Removal goes
 * through the view by condition ID, and both subscriptions end when this object is destroyed.
 */
using System.Collections;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     プレイヤーの体力ゲージ MVPパターンのPresenter
    /// </summary>
    public class PlayerLifeGaugePresenter : BasePagePresenter
    {
        [SerializeField] private PlayerLifeGaugePageView pageView;
        [Inject] private         IPlayerLifeGaugeModel   model;


        public override IEnumerator Initialize()
        {
            model.OnPlayerAdded
                .TakeUntilDestroy(this)
                .Subscribe(player =>
                {
                    AddLifeGauge(player);
                });

            model.OnPlayerRemoved
                .TakeUntilDestroy(this)
                .Subscribe(player =>
                {
                    pageView.Remove(player.Condition.ID);
                });

            yield break;
        }

        private void Start()
        {
            foreach (IPlayer player in model.Players)
            {
                AddLifeGauge(player);
            }
        }

        /// <summary>
        /// The view returns the existing element for a known ID. A player reported by both Start
        /// and the added event therefore keeps a single gauge, but its ability icons are set a
        /// second time.
        /// </summary>
        private void AddLifeGauge(IPlayer player)
        {
            EquipmentSlot equipmentSlot = model.PlayerEquipmentSlotList.GetEquipmentSlot(player.Condition.ID);

            IPlayerConditionSetter condition = player.Condition;

            Sprite gaugeSprite = model.GetLifeGaugeSprite(condition.MaxHp);

            PlayerLifeGaugeElement element = pageView.Add(equipmentSlot, condition, gaugeSprite);

            Sprite[] abilityIcons = model.GetAbilityIcons(player.Condition.ID);
            element.SetAbilityIcons(abilityIcons);
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
