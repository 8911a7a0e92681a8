/*
 * Data for the language option menu: the option model, the data for the language buttons, the
 * locale selected when the menu opened, the current selection as a reactive property, and the keys
 * for the yes/no dialog.
 */
using UnityEngine.Localization;
using UniRx;

namespace Gardador.SBW
{
    public interface ILanguageOptionModel
    {
        IOptionModel OptionModel { get; }

        #region ボタンデータ
        /// <summary>
        /// 言語選択ボタン用データ
        /// </summary>
        ITextLanguageOptionButtonsData TextLanguageOptionButtonsData { get; }
        #endregion //ボタンデータ

        #region Locale

        /// <summary>
        /// メニュー表示の際のLocale
        /// </summary>
        Locale StartSelectedLocale { get; }

        /// <summary>
        /// 選択中ロケール
        /// </summary>
        IReadOnlyReactiveProperty<Locale> SelectedLocale { get; }

        #endregion //Locale

        IYesNoDialogUIKeyData YesNoDialogUIKeyData { get; }
    }
}
