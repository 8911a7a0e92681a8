namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="IInGameView"/> で使用するKeyデータのプロパティを所有するインターフェース
    /// </summary>
    public interface IInGameKeyData
    {
        /// <summary>
        /// 画面左上に表示するコンボカウンターを用意している PageContainer に登録する key（ComboCounterViewKeyで使用する）
        /// </summary>
        string ComboCounterContainerKey { get; }

        /// <summary>
        /// 画面左上に表示するスコアを用意している PageContainer に登録する key（ScoreViewKeyで使用する）
        /// </summary>
        string ScoreContainerKey { get; }

        /// <summary>
        /// チュートリアルメッセージを用意している PageContainer に登録する key
        /// </summary>
        string TutorialContainerKey { get; }

        /// <summary>
        /// ミッションガイドメッセージを用意している PageContainer に登録する key（MissionGuidMessageNodeKeyで使用する）
        /// </summary>
        string MissionGuidMessageViewKey { get; }

        /// <summary>
        /// ミッションガイドメッセージを表示するために用意している PageContainer に登録する key（MissionGuidMessageViewKeyで使用する）
        /// </summary>
        string MissionGuidMessageContainerKey { get; }

        /// <summary>
        /// ボスのライフゲージを表示するためのPageContainerKey
        /// </summary>
        string BossLifeGaugeContainerKey { get; }

        /// <summary>
        /// ボスのライフゲージViewKey
        /// </summary>
        string BossLifeGaugeViewKey { get; }

        /// <summary>
        /// ステージマップを表示するためのPageContainerKey
        /// </summary>
        string StageMapContainerKey { get; }

        /// <summary>
        /// ステージマップViewKey
        /// </summary>
        string StageMapViewKey { get; }

        /// <summary>
        /// ポータルのカウンターView Key
        /// </summary>
        string PortalKeyCounterViewKey { get; }

        /// <summary>
        /// ポータル画面表示用コンテナKey
        /// </summary>
        string PortalKeyCounterPageContainerKey { get; }

        /// <summary>
        /// ライフゲージViewKey
        /// </summary>
        string LifeGaugeViewKey { get; }

        /// <summary>
        /// ライフゲージ表示用 PageContainer に登録する key
        /// </summary>
        string LifeGaugePageCounterKey { get; }

        /// <summary>
        /// ギフトバグカウンターのViewKey
        /// </summary>
        string PresentBoxCounterViewKey { get; }

        /// <summary>
        /// ギフトバグカウンター用コンテナのKey
        /// </summary>
        string PresentBoxCounterContainerKey { get; }
    }
}
