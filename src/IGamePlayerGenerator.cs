/*
 * Contract for a single parameterless call that generates all players.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// すべてのプレイヤを生成するインターフェース
    /// </summary>
    public interface IGamePlayerGenerator
    {
        void GenerateAllPlayers();
    }
}
