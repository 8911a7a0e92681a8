/*
 * Page that shows one mission notification: a localized type heading, the mission description, and
 * item or landmark icons. SetDescription builds the description the same way as the mission row,
 * but takes the description data and contents as arguments.
 */
using UnityEngine;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class MissionNotificationPageView : Page
    {
        /// <summary>
        /// String table for the item and obstacle names inserted into descriptions.
        /// </summary>
        private static readonly string MissionItemTableReference = "MissionItemText";
        
        [SerializeField] private LocalizeString notificationTypeTextLocalizeString;
        [SerializeField] private LocalizeString localizeString;
        [SerializeField] private Image itemIcon;
        [SerializeField] private Image landmarkIcon;

        public void SetEntryNotificationTypeText(string entryKey)
        {
            notificationTypeTextLocalizeString.SetEntry(entryKey);
        }

        public void SetActiveItemIcon(bool isActive)
        {
            itemIcon.gameObject.SetActive(isActive);
        }

        public void SetActiveLandmarkIcon(bool isActive)
        {
            landmarkIcon.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// アイテムアイコンのスプライト設定
        /// </summary>
        /// <param name="sprite"></param>
        public void SetItemIconSprite(Sprite sprite)
        {
            // The icon object is always activated. A null sprite only disables the Image
            // component, so the object stays active but draws nothing.
            itemIcon.gameObject.SetActive(true);
            itemIcon.sprite = sprite;
            itemIcon.enabled = sprite != null;
        }

        /// <summary>
        /// ミッション説明文の設定
        /// </summary>
        /// <param name="descriptionData"></param>
        /// <param name="contents"></param>
        public void SetDescription(MissionDescriptionData descriptionData, MissionContents contents)
        {
            static string GetNameEntryKey(object value, MissionContents contents) =>
                contents switch
                {
                    MissionContents.DestroyObject => ((FieldObstacleID)value).ToString(),
                    MissionContents.CollectItems => ((ItemID)value).ToString(),
                    _ => string.Empty,
                };

            var key = descriptionData.EntryKey;

            // An empty entry key leaves the previous description in place.
            if (string.IsNullOrEmpty(key))
                return;

            var needsObjectName = contents == MissionContents.CollectItems;
            var needsFieldObjectName = contents == MissionContents.DestroyObject;

            var dict = descriptionData.LocalVariablesDictionary();

            // For CollectItems and DestroyObject, variable "0" is swapped for the localized name
            // under the key "MissionItem_" plus the enum name, and the new dictionary carries only
            // that variable. The value must be of the matching enum type for the cast to work.
            if ((needsObjectName || needsFieldObjectName)
                && descriptionData.LocalVariablesDictionary().TryGetValue("0", out var value))
            {
                var fieldItemEntryKey = $"MissionItem_{GetNameEntryKey(value, contents)}";
                var localizedString = new UnityEngine.Localization.LocalizedString(MissionItemTableReference, fieldItemEntryKey);

                dict = new()
                {
                    { "0", localizedString.GetLocalizedString() }
                };
            }

            localizeString.SetEntry(key, dict);
        }
    }
}
