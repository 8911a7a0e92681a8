/*
 * Animation settings for the world symbol, a separate one for the first world, and the boss entry,
 * plus wait times in seconds and the sound name for the player show animation.
 */
namespace Gardador.SBW
{
    public interface IStageSelectMapSettingData
    {
        IWorldSymbolAnimationSetting WorldSymbolAnimationSetting { get; }
        IWorldSymbolAnimationSetting FirstWorldSymbolAnimationSetting { get; }
        IBossEntryAnimationSetting BossEntryAnimationSetting { get; }
        float FirstWorldSymbolAnimationFadeInWaitTimeSeconds { get; }
        float PlayerShowWaitTimeSeconds { get; }
        string PlayerShowAnimationSoundName { get; }
    }
}
