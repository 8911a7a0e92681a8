namespace Gardador.SBW
{
    /// <summary>
    /// Queue of mission guide messages: requests add to it and finished messages let the next one
    /// show.
    /// </summary>
    public interface IInGameMissionGuidMessageEvent
    {
        /// <summary>
        /// メッセージ表示が終了したのを通知する
        /// </summary>
        void MessageFinished();

        /// <summary>
        /// メッセージ表示のリクエストを通知する
        /// </summary>
        void MessageRequest(MissionGuidMessageData data);

        /// <summary>
        /// 表示時に使用するメッセージデータを取得する
        /// </summary>
        /// <param name="isDequeue"> true でキューの先頭の要素を取り出す </param>
        MissionGuidMessageData GetMessageData(bool isDequeue = false);
    }
}
