namespace Gardador.SBW
{
    /// <summary>
    /// ゲームの進行状況
    /// </summary>
    public interface IGameProgress
    {
        /// <summary>
        /// 開始したワールド番号
        /// </summary>
        int World { get; }

        /// <summary>
        /// 開始したステージ番号
        /// </summary>
        int Stage { get; }
    }
}
