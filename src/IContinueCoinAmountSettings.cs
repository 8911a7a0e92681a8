namespace Gardador.SBW
{
    /// <summary>
    /// Coin cost lookup for moving the continue point.
    /// </summary>
    public interface IContinueCoinAmountSettings
    {
        /// <summary>
        /// 指定ワールドのコンティニューポイント変更のために必要な寿司コイン枚数を取得する
        /// </summary>
        /// <param name="world">ワールド数</param>
        /// <param name="difficulty">難易度</param>
        /// <returns>ポイント変更に必要なコンティニューコイン枚数(必要ない場合は0)</returns>
        public int GetRequiredCoinAmount(DifficultyType difficulty, int world);
    }
}
