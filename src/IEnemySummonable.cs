/*
 * Exposes an EnemyBehaviour through SummonerFrom.
 */
namespace Gardador.SBW
{
    public interface IEnemySummonable
    {
        EnemyBehaviour SummonerFrom { get; }
    }
}
