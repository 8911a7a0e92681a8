namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="IInGameView"/> で使用するKeyデータのプロパティを所有するインターフェース
    /// </summary>
    public interface IMissionKeyData
    {
        /// <summary>
        /// IMissionView　のKey
        /// </summary>
        string MissionViewKey { get; }

        /// <summary>
        /// IMissionView　を表示するためのContainerKey（MissionViewKeyで使用する）
        /// </summary>
        string MissionContainerKey { get; }

        /// <summary>
        /// IMissionStartedNotificationView　のKey
        /// </summary>
        string MissionStatedNotificationViewKey { get; }

        /// <summary>
        /// MissionSuccessedNotificationView　のKey
        /// </summary>
        string MissionSuccessedNotificationViewKey { get; }

        /// <summary>
        /// IMissionNotificationView　を表示するためのContainerKey（MissionNotificationNotificationViewKeyで使用する）
        /// </summary>
        string MissionNotificationContainerKey { get; }

        /// <summary>
        /// 隠しミッション達成時の表示テキストのEntryKey
        /// </summary>
        string SecretMissionClearEntryKey { get; }
    }
}
