/*
 * Builds a player's display name from a localized format string, filling its placeholder with the
 * player's 1-based number.
 */
using UnityEngine.Localization.Settings;

namespace Gardador.SBW
{
    public class UserNameGetter
    {
        private static readonly string UserNameTableEntryReference = "Option_User_Name";
        private static readonly string UserNameTableReference = "MenuText";

        /// <summary>
        /// 選手番号に基づいたテキストを返します。
        /// </summary>
        /// <param name="playerIndex"> 0始まりの選手番号。1が付属します。 </param>
        public string GetUserNameText(int playerIndex)
        {
            var localizedString = new UnityEngine.Localization.LocalizedString()
            {
                TableEntryReference = UserNameTableEntryReference,
                TableReference = UserNameTableReference,
            };

            localizedString.RefreshString();

            // Reads the entry's raw value for the selected locale and uses it as a composite
            // format string; for example, a value of "Player {0}" with playerIndex 2 gives "Player
            // 3".
            return string.Format(
                LocalizationSettings.StringDatabase.GetTableEntry(
                    localizedString.TableReference,
                    localizedString.TableEntryReference
                ).Entry
                .Value,
                playerIndex + 1
            );
        }
    }
}
