/*
 * Immutable pair of a mission and its notification type, with ID forwarded from the mission.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// 通知データ
    /// </summary>
    public class MissionNotificationData : IMissionNotificationData
    {
        private MissionData missionData;
        private MissionNotificationType type;
        /// <summary>
        /// ID reads through missionData on each access, so the mission must be non-null.
        /// </summary>
        public string ID { get { return missionData.ID; } }
        public MissionData MissionData { get { return missionData; } }
        public MissionNotificationType Type { get { return type; } }

        public MissionNotificationData(
            MissionData missionData,
            MissionNotificationType type)
        {
            this.missionData = missionData;
            this.type = type;
        }
    }
}
