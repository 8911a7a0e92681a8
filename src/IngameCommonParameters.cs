/*
 * Exposes shared ability modifiers read from the player's ability slots at construction; each
 * property reads through to the CommonAbilityParameters last passed to ApplyAbility.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class IngameCommonParameters : IIngameCommonParameters
    {
        private CommonAbilityParameters ability;

        public float SushiLifeTimeMultiplier => ability.SushiLifeTimeMultiplier;
        public float GiftbugLifeTimeMultiplier => ability.GiftbugLifeTimeMultiplier;
        public float ItemScoreMultiplier => ability.ItemScoreMultiplier;
        public bool IsClairvoyant => ability.IsClairvoyant;

        public IngameCommonParameters(IPlayerAbilitySlotList abilitySlotList)
        {
            var commonAbilityParameters = abilitySlotList.GetCommonAbilityParameters();
            ApplyAbility(commonAbilityParameters);
        }

        /// <summary>
        /// Replaces the whole parameter set rather than merging, so all four properties follow the
        /// new value.
        /// </summary>
        public void ApplyAbility(CommonAbilityParameters ability)
        {
            this.ability = ability;
        }
    }
}
