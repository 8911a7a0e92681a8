namespace Gardador.SBW
{
    /// <summary>
    /// Rewards keyed by how many hidden Toms have been found; not every count has one.
    /// </summary>
    public interface IHiddenTomRewardSettings
    {
        /// <summary>
        /// 指定した数のトムを見つけたときのリワードを取得する
        /// </summary>
        /// <param name="numberOfTimesFound">トムを見つけた数</param>
        /// <param name="reward">リワード</param>
        /// <returns>リワードが存在したらtrue</returns>
        bool TryGetReward(int numberOfTimesFound, out HiddenTomReward reward);
    }
}
