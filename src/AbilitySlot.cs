/*
 * Holds the abilities equipped in three fixed slots and keeps a combined parameter total in step
 * with them. Every set or removal rebuilds the total from scratch and then publishes the slot
 * index through UniRx subjects, so subscribers read an already updated total.
 */
using System;
using System.Linq;
using UniRx;

namespace Gardador.SBW
{
	/// <summary>
	/// アビリティのスロット
	/// </summary>
	public class AbilitySlot
	{
		public static readonly int SlotLength = 3;
		readonly Subject<int> onSetAbility = new Subject<int>();
		readonly Subject<int> onRemoveAbility = new Subject<int>();

		public IObservable<int> OnSetAbility => onSetAbility;
		public IObservable<int> OnRemoveAbility => onRemoveAbility;

		public AbilityItemData[] Slots => slots;

		public AbilityParameters Parameters => parameters;

		AbilityItemData[] slots;
		AbilityParameters parameters = new();

		public AbilitySlot()
		{
			slots = new AbilityItemData[SlotLength];
		}

		/// <summary>
		/// アビリティをセットする
		/// </summary>
		public void SetAbility(int        index, AbilityItemData ability)
		{
			// index must be 0 to 2 or the array access throws; null clears the slot.
			slots[index] = ability;
			UpdateAbilityParameters();

			onSetAbility.OnNext(index);
        }

		/// <summary>
		/// アビリティを解除する
		/// </summary>
		public void RemoveAbility(int index)
		{
			// Removal goes through SetAbility, so subscribers to OnSetAbility also receive this
			// index before OnRemoveAbility fires.
			SetAbility(index, null);
			UpdateAbilityParameters();

			onRemoveAbility.OnNext(index);
        }

		/// <summary>
		/// アビリティを持っているか
		/// </summary>
		public bool HasAnyAbility(params AbilityType[] abilityTypes)
		{
			// Returns at the first filled slot whose type is in the list; an empty list or
			// all-empty slots give false.
			foreach (var slot in Slots)
			{
				if (slot == null) continue;

				if (abilityTypes.Contains(slot.AbilityType))
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// キャラのアビリティパラメータの取得
		/// </summary>
		public PlayerAbilityParameters GetPlayerAbilityParameters()
		{
			// Combining with a new neutral object yields a separate copy, so the caller's result
			// does not change when slots change later.
			return new PlayerAbilityParameters() + parameters.PlayerParameters;
		}

		/// <summary>
		/// アビリティパラメータの更新
		/// </summary>
		private void UpdateAbilityParameters()
		{
			//アビリティパラメータリセット
			parameters.Reset();
			// Reset clears the current total in place, then each += builds a new object, so after
			// an update with any filled slot Parameters returns a different object. Example:
			// KickForceMultiplier 1.2 and 1.5 give 1.8; Hp 1 and 2 give 3.
			foreach (var ability in slots)
			{
				if(ability != null)parameters += ability.Parameters;
            }
        }
	}
}
