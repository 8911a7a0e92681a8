/*
 * Inspector-set asset bundling the string keys for the mission view and its container, the mission
 * started and succeeded notification views with their own container, and a secret mission clear
 * entry, each returned unchanged through IMissionKeyData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "MissionKeyData", menuName = "Gardador/SBW/MissionKeyData")]
    public class MissionKeyData : ScriptableObject, IMissionKeyData
    {
        [SerializeField] private string missionViewKey;
        [SerializeField] private string missionContainerKey;
        [SerializeField] private string missionStatedNotificationViewKey;
        [SerializeField] private string missionSuccessedNotificationViewKey;
        [SerializeField] private string missionNotificationContainerKey;
        [SerializeField] private string secretMissionClearEntryKey;

        public string MissionViewKey => missionViewKey;
        public string MissionContainerKey => missionContainerKey;
        /// <summary>
        /// The property names keep the field spellings Stated and Successed, so callers must use
        /// them exactly as written.
        /// </summary>
        public string MissionStatedNotificationViewKey => missionStatedNotificationViewKey;
        public string MissionSuccessedNotificationViewKey => missionSuccessedNotificationViewKey;
        public string MissionNotificationContainerKey => missionNotificationContainerKey;
        public string SecretMissionClearEntryKey => secretMissionClearEntryKey;
    }
}
