namespace Gardador.SBW
{
    /// <summary>
    /// ゲームの進行状況を操作するインターフェース
    /// </summary>
    public interface IGameProgressSetter : IGameProgressHolder
    {
        /// <summary>
        /// 進行状況をセット
        /// </summary>
        /// <param name="world">ワールド番号</param>
        /// <param name="stage">ステージ番号</param>
        void SetProgress(int world, int stage);
    }
}
