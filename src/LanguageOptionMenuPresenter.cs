/*
 * Runs the text-language option page: it builds one check button per text-language entry and keeps
 * each check mark in sync with the model's pending locale. Submitting a button changes only that
 * pending locale. On cancel, if the pending locale differs from the one recorded at setup, a
 * yes/no modal asks for confirmation: Yes waits for the modal to close, applies the locale and
 * pops the page, while No pops without applying. If nothing changed, cancel simply pops the page.
 * Every handler is gated by IsEnableInput and lives only until this object is destroyed.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Gardador.SBW.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class LanguageOptionMenuPresenter : BasePagePresenter
    {
        [SerializeField]
        private LanguageOptionMenuPageView pageView;
        [Inject]
        private ILanguageOptionModelSetter model;
        private PageContainer mainPageContainer;
        private PageContainer optionPageContainer;
        private ModalContainer mainModalContainer;

        public override System.Collections.IEnumerator Initialize()
        {
            var optionModel = model.OptionModel;
            pageView.ScrollView.SetMultiplayerEventSystem(optionModel.MultiplayerEventSystem);
            // The containers are looked up by keys from the option model before the buttons are
            // built, because IsEnableInput and the cancel handler read all three.
            mainPageContainer = PageContainer.Find(optionModel.MainPageContainerKey);
            optionPageContainer = PageContainer.Find(optionModel.OptionKeyData.OptionPageContainerKey);
            mainModalContainer = ModalContainer.Find(optionModel.MainModalContainerKey);

            SetupButtons();

            // Cancel is ignored while any modal is open, so cancelling inside the dialog does not
            // also leave or re-prompt this page.
            optionModel.OnCancel.TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Where(_ => mainModalContainer.Modals.Count <= 0)
                .Subscribe(_ =>
                {
                    if (model.SelectedLocale.Value != model.StartSelectedLocale)
                    {
                        PushDialog();
                        return;
                    }
                    PopPage();
                });
            yield break;
        }

        private void SetupButtons()
        {
            var allData = model.TextLanguageOptionButtonsData.TextLanguageDataList;
            // Button i is paired with data entry i, so both lists must be in the same order.
            var buttons = pageView.CreateButtons(allData.Count);
            for (var i = 0; i < allData.Count; i++)
            {
                var button = buttons[i].GameObject.GetComponent<ICheckButtonSetter>();
                SetupButton(i, button, allData[i]);
            }
        }

        private void SetupButton(int index, ICheckButtonSetter button, LanguageOptionButtonData data)
        {
            // Runs once per button. Each call records the current global locale again, so while
            // nothing changes it between calls, the result is the same as a single call.
            model.SetStartSelectedLocale();
            var locale = data.Locale;
            button.SetLabelText(data.LabelTextEntryName);
            // A UniRx ReactiveProperty sends its current value on subscribe, so each check mark is
            // set right away. Afterwards only the button whose locale equals the selection shows
            // it.
            model.SelectedLocale.TakeUntilDestroy(this).Subscribe(selectLocale =>
            {
                button.SetEnableCheckImage(locale == selectLocale);
            });

            button.Button.OnSubmitCallback.TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Subscribe(_ => model.SelectLocale(locale));

            button.Button.OnSelectCallback.TakeUntilDestroy(this)
                .Where(_ => IsEnableInput())
                .Subscribe(_ =>
                {
                    pageView.Cursor.SetPosition(button.Button.Transform);
                    pageView.ScrollView.Scroll(index, true);
                });
        }

        private void PopPage()
        {
            SE.CancelA();
            pageView.Cursor.Complete();
            optionPageContainer.Pop(true);
        }

        /// <summary>
        /// Looks up the display name of the pending language from the text-language string table
        /// and passes it to the dialog as local variable "0", so the message text can include it.
        /// </summary>
        private void PushDialog()
        {
            var localizedString = new LocalizedString();
            var textLanguageOptionButtonsData = model.TextLanguageOptionButtonsData;
            var locale = model.SelectedLocale.Value;
            localizedString.TableEntryReference = textLanguageOptionButtonsData.FindTextLanguageLabelEntryName(locale);
            localizedString.TableReference = textLanguageOptionButtonsData.TextLanguageTableReferenceName;
            localizedString.RefreshString();
            // The entry is read straight from the string database by table and entry key, which
            // gives the raw stored value for the current locale.
            var selectLocaleLanguageName = LocalizationSettings.StringDatabase.GetTableEntry(localizedString.TableReference, localizedString.TableEntryReference).Entry.Value;
            var localVariables = new Dictionary<string, object>();
            localVariables.Add("0", selectLocaleLanguageName);

            mainModalContainer.Push(model.YesNoDialogUIKeyData.YesNoDialogViewKey, true, modal =>
            {
                var messageKey = model.OptionModel.OptionKeyData.TextLanguageDialogMessageKey;
                var yesNoDialogModel = new YesNoDialogModel
                {
                    MessageEntryKey = messageKey,
                    MultiplayerEventSystem = model.OptionModel.MultiplayerEventSystem,
                    OnYes = () => ChangeLocale().Forget(),
                    OnNo = PopPage,
                };
                yesNoDialogModel.SetInputActionMapSwitcher(model.OptionModel.InputActionMapSwitcher);
                yesNoDialogModel.SetLocalVariablesDictionary(localVariables);
                modal.GetComponent<YesNoDialogPresenter>().SetModel(yesNoDialogModel);
            }, true);
        }

        private async UniTask ChangeLocale()
        {
            // Waits until every modal has closed before applying the locale and popping, so the
            // page pop does not overlap the dialog's own closing.
            await UniTask.WaitWhile(() => mainModalContainer.Modals.Count > 0, PlayerLoopTiming.Update);
            model.ChangeLocale();
            PopPage();
        }

        /// <summary>
        /// Input is accepted only while none of the three containers is in a transition and this
        /// object is active in the hierarchy.
        /// </summary>
        private bool IsEnableInput()
        {
            return !mainPageContainer.IsInTransition &&
                   !mainModalContainer.IsInTransition &&
                   !optionPageContainer.IsInTransition &&
                   gameObject.activeInHierarchy;
        }

        private void Awake()
        {
            pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
