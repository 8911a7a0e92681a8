namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーを検索する機能
    /// </summary>
    public interface IEnemyPlayerDetector
    {
        /// <summary>
        /// 検出したプレイヤーの情報を更新し返す
        /// </summary>
        /// <returns>プレイヤー検出情報</returns>
        IPlayer RefreshDetectPlayer();
    }
}
