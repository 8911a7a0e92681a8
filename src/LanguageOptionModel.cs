/*
 * Holds a pending language choice apart from the global localization setting.
 * SetStartSelectedLocale records the current global locale and uses it as the starting selection,
 * SelectLocale changes only the pending value, and ChangeLocale writes the pending value to
 * LocalizationSettings. Comparing StartSelectedLocale with SelectedLocale shows whether there is
 * an unapplied change.
 */
using UniRx;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Zenject;

namespace Gardador.SBW
{
    public class LanguageOptionModel : ILanguageOptionModelSetter, ILanguageOptionModel
    {
        [Inject]
        private IOptionModel optionModel;
        [Inject]
        private ITextLanguageOptionButtonsData textLanguageOptionButtonsData;
        [Inject]
        private IYesNoDialogUIKeyData yesNoDialogUIKeyData;

        private ReactiveProperty<Locale> selectedLocale = new();
        private Locale startSelectedLocale;

        public IOptionModel OptionModel => optionModel;
        public ITextLanguageOptionButtonsData TextLanguageOptionButtonsData => textLanguageOptionButtonsData;
        public Locale StartSelectedLocale => startSelectedLocale;
        public IReadOnlyReactiveProperty<Locale> SelectedLocale => selectedLocale;
        public IYesNoDialogUIKeyData YesNoDialogUIKeyData => yesNoDialogUIKeyData;

        public void SetStartSelectedLocale()
        {
            // Until this runs, both the start locale and the selection are null.
            startSelectedLocale = LocalizationSettings.SelectedLocale;
            selectedLocale.Value = startSelectedLocale;
        }

        public void SelectLocale(Locale selectedLocale)
        {
            this.selectedLocale.Value = selectedLocale;
        }

        public void ChangeLocale()
        {
            LocalizationSettings.SelectedLocale = selectedLocale.Value;
        }
    }
}
