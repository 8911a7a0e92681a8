namespace Gardador.SBW
{
    public enum EnemyID
    {
        // 0 is what an unset id (EnemyIdSettings' default) holds, so it names no enemy.
        None = 0,
        DeathPenalty,
    }
}
