/*
 * Supplies spawn counts, a separate sushi maximum count, and spawn heights for sushi and gift
 * prizes.
 */
namespace Gardador.SBW
{

    public interface IPrizeSpawnerSettings
    {
        int SushiSpawnNum { get; }
        int SushiSpawnNumMax { get; }
        int GiftbugSpawnNum { get; }
        float SushiSpawnHeight { get; }

        /// <summary> 
        /// スポーン半径は何個目のアイテムがスポーンしているかによって変化
        /// </summary>
        float GetSushiSpawnRadius(int spawnCount);

        /// <summary>
        /// Height used for gift spawns, the counterpart to SushiSpawnHeight.
        /// </summary>
        float GiftSpawnHegiht { get; }
    }

}
