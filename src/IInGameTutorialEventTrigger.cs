namespace Gardador.SBW
{
    /// <summary>
    /// チュートリアル関係のトリガーイベントを所有するインターフェース
    /// </summary>
    public interface IInGameTutorialEventTrigger : IInGameTutorialEvent
    {
        /// <summary>
        /// 特定チュートリアルの表示要求を行う
        /// </summary>
        void Show(string tutorialName);

        /// <summary>
        /// 今いるエリアを隠しているかどうか
        /// ロード画面表示中などで使用する
        /// </summary>
        void ScreenCovered(bool isCover);

        /// <summary>
        /// エリア移動が後に予定されているかどうかをセットする
        /// </summary>
        void ScheduledOnAreaPlayable(bool isSchedule);
    }
}
