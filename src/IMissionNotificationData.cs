namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="MissionNotificationData"/> で使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IMissionNotificationData
    {
        /// <summary>
        /// ユニークなID
        /// </summary>
        string ID { get; }

        /// <summary>
        /// 関連付いているミッションデータ
        /// </summary>
        MissionData MissionData { get; }

        /// <summary>
        /// ミッションに起こった通知
        /// </summary>
        MissionNotificationType Type { get; }
    }
}
