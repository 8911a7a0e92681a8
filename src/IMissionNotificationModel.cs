using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="MissionNotificationModel"/> で使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IMissionNotificationModel
    {
        /// <summary>
        /// 先頭要素
        /// </summary>
        IMissionNotificationData Peek(int currentArea);

        /// <summary>
        /// 通知データが1件以上登録されているかどうか
        /// </summary>
        bool AnyShowNotifications(int currentArea);

        /// <summary>
        /// ミッションの達成条件に使用するアイテムアイコンスプライトを取得する
        /// </summary>
        bool TryGetIconSprite(MissionData missionData, out Sprite sprite);
    }

    /// <summary>
    /// <see cref="IMissionNotificationModel"/> で使用するセッターメソッドを所有するインターフェース
    /// </summary>
    public interface IMissionNotificationModelSetter : IMissionNotificationModel
    {
        /// <summary>
        /// 通知データを追加する
        /// </summary>
        void Enqueue(IMissionNotificationData notificationData);

        /// <summary>
        /// 先頭要素を削除して返す
        /// </summary>
        IMissionNotificationData Dequeue(int currentArea);
    }
}
