namespace Gardador.SBW
{
    public interface IEnemyData
    {
        /// <summary>
        /// 敵の種類
        /// </summary>
        EnemyID EnemyID { get; }

        /// <summary>
        /// 敵の名前
        /// </summary>
        string NameEntryKey { get; }
    }
}
