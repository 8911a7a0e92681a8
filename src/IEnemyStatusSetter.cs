namespace Gardador.SBW
{
    /// <summary>
    /// 有効状態を設定するインターフェイス
    /// 設定により、<see cref="EnemyStatus"/> の値で動作する
    /// </summary>
    public interface IEnemyStatusSetter
    {
        /// <summary>
        /// 予め登録されているプロパティが見つかった場合、そのプロパティの有効状態を設定する
        /// </summary>
        void SetEnable(EnemyStatusId statusId, bool enable);
    }
}
