namespace Gardador.SBW
{
    /// <summary>
    /// 取得寿司コインの記録を持つインターフェース
    /// </summary>
    public interface IHiddenSushiCoinAcquiredRepository
    {
        /// <summary>
        /// Resets the acquired-coin record for a fresh save.
        /// </summary>
        void NewGame();

        /// <summary>
        /// Switches the record to the given world, so coin ids in IsAcquired and Acquire refer to
        /// that world.
        /// </summary>
        void UpdateWorld(int worldNo);

        /// <summary>
        /// 特定の寿司コインが取得済みか
        /// </summary>
        bool IsAcquired(int id);

        /// <summary>
        /// 寿司コインを取得済みにする
        /// </summary>
        void Acquire(int id);
    }
}
