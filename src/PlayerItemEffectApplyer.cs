/*
 * Turns consumed power-up items into timed or hit-limited buff conditions and steps those
 * conditions each frame. Initialize subscribes to the inventory's consumed stream. ApplyItem
 * reuses the live condition for the same item ID or creates one, then extends it and calls
 * OnStarted. Tick updates the conditions only while the game is playing and removes finished ones
 * after its loop. Reset ends and drops every condition at once. An item with the Heal ID sends a
 * heal event instead of creating a condition.
 */
using UnityEngine;
using Zenject;
using System;
using System.Collections.Generic;
using UniRx;

namespace Gardador.SBW
{
    public class PlayerItemEffectApplyer
         : IPlayerItemEffectCondition, IInitializable, ITickable, IDisposable
    {
        [Inject]
        private IPlayerParametersSetter playerParameters;

        [Inject]
        private IPlayerFieldItemInventory inventory;

        [Inject]
        private IPlayerBuffConditionSetter buffCondition;

        [Inject]
        private IPlayerHealEventTrigger healEventTrigger;

        [Inject]
        private IGameState gameState;

        [Inject]
        private IPlayerDamageEvent playerDamageEvent;

        [Inject]
        private IPlayer player;

        private readonly CompositeDisposable disposables = new();

        /// <summary>
        /// Holds at most one condition per item ID, because ApplyItem looks up an existing one
        /// before creating another.
        /// </summary>
        private readonly List<ItemEffectCondition> conditionList = new();
        /// <summary>
        /// Finished conditions are gathered here during Tick and removed after the loop, since
        /// removing from conditionList inside its own foreach would throw.
        /// </summary>
        private readonly List<ItemEffectCondition> removeList = new();

        /// <summary>
        /// Linear search that returns the first match; condition is left null when the result is
        /// false.
        /// </summary>
        public bool TryGetCondition(ItemID itemID, out ItemEffectCondition condition)
        {
            condition = null;
            foreach (var c in conditionList)
            {
                if (c.ID == itemID)
                {
                    condition = c;
                    return true;
                }
            }
            return false;
        }

        public void Reset()
        {
            foreach (var c in conditionList)
            {
                // Each condition gets OnFinished before the list is cleared, the same ending Tick
                // gives to expired ones.
                c.OnFinished();
            }
            conditionList.Clear();
            removeList.Clear();
        }

        public void Initialize()
        {
            inventory.OnConsumed
                .Where(item => item.FieldItemType == FieldItemType.PowerUp)
                .Subscribe(item =>
                {
                    ApplyItem(item);
                })
                .AddTo(disposables);
        }

        public void Tick()
        {
            // Outside the Playing state, conditions neither count down nor expire.
            if (gameState.Current.Value != GameState.Playing)
            {
                return;
            }

            foreach (var c in conditionList)
            {
                c.Update(Time.deltaTime);

                if (c.IsFinished())
                {
                    c.OnFinished();
                    removeList.Add(c);
                }
            }

            foreach (var c in removeList)
            {
                conditionList.Remove(c);
            }
            removeList.Clear();
        }

        public void Dispose()
        {
            // Ends only the inventory subscription; live conditions are not finished here.
            disposables.Dispose();
        }

        private void ApplyItem(FieldItemData itemData)
        {
            var id = itemData.ID;

            switch (id)
            {
                case ItemID.PowerUp_MoveSpeed:
                    {
                        var itemDetail = itemData as FieldItemMoveSpeedUp;

                        // A second speed item taken while the first is active reuses the existing
                        // condition, so its time is added on top instead of starting a parallel
                        // buff.
                        if (!TryGetCondition(itemData.ID, out var condition))
                        {
                            condition = new ItemEffectMoveSpeedUpCondition(buffCondition, playerParameters, itemDetail);
                            conditionList.Add(condition);
                        }

                        var moveSpeedUpCondition = condition as ItemEffectMoveSpeedUpCondition;
                        // Example: an item Time of 5 with a duration multiplier of 1.2 adds 6
                        // seconds to whatever time remains.
                        float remainingTime = itemDetail.Time * playerParameters.ItemEffectDurationMultiplier;
                        moveSpeedUpCondition.AddRemainingTime(remainingTime);

                        moveSpeedUpCondition.OnStarted();
                    }
                    break;
                case ItemID.PowerUp_ShotPower:
                    {
                        var itemDetail = itemData as FieldItemShotPowerUp;

                        if (!TryGetCondition(itemData.ID, out var condition))
                        {
                            // Stream of this player's own damage events, reduced to Unit and
                            // handed to the condition. The ID filter is evaluated against
                            // player.Condition.ID each time an event arrives.
                            var onAttackUpEnd = playerDamageEvent.OnDamaged
                                .Where(damagedId => damagedId.ID == player.Condition.ID)
                                .AsUnitObservable();

                            condition = new ItemEffectShotPowerUpCondition(buffCondition, playerParameters, onAttackUpEnd, itemDetail);
                            conditionList.Add(condition);
                        }

                        // Example: an additional damage count of 2 sets the count to 3. The count
                        // is set, not added, so a repeat pickup refreshes it rather than stacking
                        // it.
                        int damageCount = 1 + playerParameters.ItemEffectAdditionalDamageCount;
                        var shotCondition = condition as ItemEffectShotPowerUpCondition;
                        shotCondition.SetRemainDamageCount(damageCount);

                        shotCondition.OnStarted();
                    }
                    break;
                case ItemID.PowerUp_ShotRange:
                    {
                        var itemDetail = itemData as FieldItemShotRangeUp;

                        if (!TryGetCondition(itemData.ID, out var condition))
                        {
                            var onAttackUpEnd = playerDamageEvent.OnDamaged
                                .Where(damagedId => damagedId.ID == player.Condition.ID)
                                .AsUnitObservable();

                            // Built the same way as the shot power condition, with its own
                            // damage-event stream.
                            condition = new ItemEffectShotRangeUpCondition(buffCondition, playerParameters, onAttackUpEnd, itemDetail);
                            conditionList.Add(condition);
                        }

                        int damageCount = 1 + playerParameters.ItemEffectAdditionalDamageCount;
                        var shotCondition = condition as ItemEffectShotRangeUpCondition;
                        shotCondition.SetRemainDamageCount(damageCount);

                        shotCondition.OnStarted();
                    }
                    break;
                case ItemID.Heal:
                    // Sends a HealEvent built with 1; no condition is stored.
                    healEventTrigger.Notify(new HealEvent(1));
                    break;
            }
        }
    }
}
