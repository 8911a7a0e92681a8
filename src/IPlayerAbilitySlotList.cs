/*
 * Returns an ability slot by index, plus the snowball and common ability parameter sets.
 */
namespace Gardador.SBW
{
    public interface IPlayerAbilitySlotList
    {
        AbilitySlot GetAbilitySlot(int index);
        
        /// <summary>スノーボールのアビリティのパラメータを取得</summary>
        SnowBallAbilityParameters GetSnowBallAbilityParameters();
        
        /// <summary>共通アビリティのパラメータを取得</summary>
        CommonAbilityParameters GetCommonAbilityParameters();
    }
}
