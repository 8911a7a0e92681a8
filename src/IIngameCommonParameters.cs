namespace Gardador.SBW
{
    /// <summary>
    /// ゲーム中適応される共通パラメータを持つインターフェース
    /// </summary>
    public interface IIngameCommonParameters
    {
        /// <summary>
        /// 寿司弾のライフタイムの倍率
        /// </summary>
        float SushiLifeTimeMultiplier { get; }

        /// <summary>
        /// ギフトバグ弾のライフタイムの倍率
        /// </summary>
        float GiftbugLifeTimeMultiplier { get; }

        /// <summary>
        /// アイテムのスコア上昇の倍率（例："100%なら等倍"）
        /// </summary>
        float ItemScoreMultiplier { get; }

        /// <summary>
        /// クレイボヤンス効果があるかどうか
        /// 色が無いものの色を付けたりしやすくなる
        /// </summary>
        bool IsClairvoyant { get; }
    }
}
