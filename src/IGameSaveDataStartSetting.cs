/*
 * Exposes the number of sushi coins a player holds at start.
 */
namespace Gardador.SBW
{
    public interface IGameSaveDataStartSetting
    {
        /// <summary>
        /// プレイヤーが開始時に持つ寿司コインの数
        /// </summary>
        public int SushiCoinCount { get; }
    }
}
