/*
 * Inspector-set asset collecting the string keys used by the option screens and returning each one
 * unchanged through IOptionKeyData. The keys form groups: a general option view key plus view keys
 * for the top, in-game and stage select map variants; view keys for each sub-menu (main, sound,
 * controller, language, tips, setting, key rebind, license); page container keys for the same
 * three variants plus a general one; message keys for the language and display dialogs; and a
 * collection select menu key.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "OptionKeyData", menuName = "Gardador/SBW/OptionKeyData")]
    public class OptionKeyData : ScriptableObject, IOptionKeyData
    {
        /// <summary>
        /// Each variant view key here (top, in-game, stage select map) has a matching page
        /// container key further down.
        /// </summary>
        [SerializeField] private string optionViewKey;
        [SerializeField] private string topOptionViewKey;
        [SerializeField] private string inGameOptionViewKey;
        [SerializeField] private string stageSelectMapOptionViewKey;
        [SerializeField] private string optionMainMenuViewKey;
        [SerializeField] private string soundOptionMenuViewKey;
        [SerializeField] private string controllerOptionMenuViewKey;
        [SerializeField] private string languageOptionMenuViewKey;
        [SerializeField] private string tipsOptionMenuViewKey;
        [SerializeField] private string settingOptionMenuViewKey;
        [SerializeField] private string keyRebindOptionMenuViewKey;
        [SerializeField] private string licenseOptionMenuViewKey;
        [SerializeField] private string topOptionPageContainerKey;
        [SerializeField] private string inGameOptionPageContainerKey;
        [SerializeField] private string stageSelectMapOptionPageContainerKey;
        [SerializeField] private string optionPageContainerKey;
        // 字幕言語の切り替えのダイアログ
        [SerializeField] private string textLanguageDialogMessageKey;
        // 音声言語の切り替えのダイアログ
        [SerializeField] private string voiceLanguageDialogMessageKey;
        // 字幕および音声言語の切り替えのダイアログ
        [SerializeField] private string textAndVoiceLanguageDialogMessageKey;
        /// <summary>
        /// Its property sits with the language dialog keys below, not in field order.
        /// </summary>
        [SerializeField] private string displayOptionDialogMessageKey;
        [SerializeField] private string collectionSelectMenuKey;

        public string OptionViewKey => optionViewKey;
        public string TopOptionViewKey => topOptionViewKey;

        public string InGameOptionViewKey => inGameOptionViewKey;

        public string StageSelectMapOptionViewKey => stageSelectMapOptionViewKey;

        public string OptionMainMenuViewKey => optionMainMenuViewKey;
        public string SoundOptionMenuViewKey => soundOptionMenuViewKey;
        public string ControllerOptionMenuViewKey => controllerOptionMenuViewKey;
        public string LanguageOptionMenuViewKey => languageOptionMenuViewKey;
        /// <summary>
        /// These two properties leave "Option" out of their names but still return
        /// tipsOptionMenuViewKey and settingOptionMenuViewKey.
        /// </summary>
        public string TipsMenuViewKey => tipsOptionMenuViewKey;
        public string SettingMenuViewKey => settingOptionMenuViewKey;
        public string KeyRebindOptionMenuViewKey => keyRebindOptionMenuViewKey;
        public string LicenseOptionMenuViewKey => licenseOptionMenuViewKey;
        public string TopOptionPageContainerKey => topOptionPageContainerKey;
        public string InGameOptionPageContainerKey => inGameOptionPageContainerKey;
        public string StageSelectMapOptionPageContainerKey => stageSelectMapOptionPageContainerKey;
        public string OptionPageContainerKey => optionPageContainerKey;

        public string TextLanguageDialogMessageKey => textLanguageDialogMessageKey;
        public string VoiceLanguageDialogMessageKey => voiceLanguageDialogMessageKey;
        public string DisplayOptionDialogMessageKey => displayOptionDialogMessageKey;

        public string TextAndVoiceLanguageDialogMessageKey => textAndVoiceLanguageDialogMessageKey;

        public string CollectionSelectMenuKey => collectionSelectMenuKey;
    }
}
