using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.UI;
using UnityEngine.Localization.Settings;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW.Tests
{
    /// <summary>
    /// Menu jobs: a dialog answered by a pad press that goes through the game's input actions and UI module, and localized text.
    /// </summary>
    public class UiJobTests : EngineTest
    {
        [Fact]
        public void APadPressOnSubmitAnswersTheYesNoDialogWithTheButtonItSelectedAndClosesIt()
        {
            var strings = LocalizationSettings.StringDatabase;
            strings.StandInAdd("ja", "UI", "Option_Exit_Dialog_Message", "ステージを出ますか？");
            strings.StandInAdd("ja", "UI", "Common_Dialogue_YesMessage", "はい");
            strings.StandInAdd("ja", "UI", "Common_Dialogue_NoMessage", "いいえ");
            // The player slots as ProjectInstaller makes them; the pad joins slot 0 as on the title logo.
            var assigner = new PcPlayerInputAssigner(Wiring.PlayerInputPrefab(), null);
            assigner.Initialize();
            Assert.True(assigner.TryRegisterDevice(Gamepad.current));
            // The menu's event system and UI module, switched to as the option menu does.
            var eventSystemObject = new GameObject("EventSystem");
            var eventSystem = eventSystemObject.AddComponent<MultiplayerEventSystem>();
            var switcher = new InputActionMapSwitcher(assigner.GetFirstAssignedInput().Input);
            switcher.SwitchUI(eventSystemObject.AddComponent<InputSystemUIInputModule>());
            var keys = ScriptableObject.CreateInstance<MainContainerKeyData>();
            Serialized.Set(keys, "mainPageContainerKey", "Main");
            Serialized.Set(keys, "mainModalContainerKey", "MainModal");
            Wiring.Context<SceneContext>(container =>
            {
                container.BindInterfacesAndSelfTo<MainContainerKeyData>().FromInstance(keys).AsSingle();
                container.BindInterfacesAndSelfTo<ScrollViewSettingData>().FromInstance(ScriptableObject.CreateInstance<ScrollViewSettingData>()).AsSingle();
            });
            new GameObject("Main").AddComponent<PageContainer>();
            var modals = new GameObject("MainModal").AddComponent<ModalContainer>();
            modals.AssetLoader = new PrefabLoader(YesNoDialogPrefab());
            var answers = new List<string>();

            // As SettingOptionMenuPagePresenter pushes it.
            modals.Push("YesNoDialog", true, modal =>
            {
                var model = new YesNoDialogModel
                {
                    MessageEntryKey = "Option_Exit_Dialog_Message",
                    MultiplayerEventSystem = eventSystem,
                    OnYes = () => answers.Add("Yes"),
                    OnNo = () => answers.Add("No"),
                    OnCloseComplete = () => answers.Add("Closed")
                };
                model.SetInputActionMapSwitcher(switcher);
                modal.GetComponent<YesNoDialogPresenter>().SetModel(model);
            });
            Frames(3);
            var dialog = Assert.Single(modals.Modals);
            var buttons = dialog.GetComponentsInChildren<YesNoDialogButton>();
            Assert.Equal("ステージを出ますか？", dialog.transform.Find("Message").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(new[] { "はい", "いいえ" }, buttons.Select(button => button.GetComponentInChildren<TextMeshProUGUI>().text));
            Assert.Same(buttons[1].gameObject, eventSystem.currentSelectedGameObject);
            Assert.Equal(new[] { false, true }, buttons.Select(SelectionFrameShown));

            Press(Gamepad.current.dpad.left);
            Assert.Same(buttons[0].gameObject, eventSystem.currentSelectedGameObject);
            Assert.Equal(new[] { true, false }, buttons.Select(SelectionFrameShown));
            Assert.Empty(answers);
            Press(Gamepad.current.buttonSouth);
            Assert.Equal(new[] { "Yes", "Closed" }, answers);
            Assert.Empty(modals.Modals);
            Assert.True(dialog == null);
        }

        [Fact]
        public void ALocalizeStringShowsItsEntryWithItsArgumentsInTheSelectedLocaleAndFollowsLocaleChangesWhileEnabled()
        {
            var strings = LocalizationSettings.StringDatabase;
            strings.StandInAdd("ja", "UI", "Result_Coin", "{coin}枚獲得");
            strings.StandInAdd("en", "UI", "Result_Coin", "Got {coin} coins");
            var locales = LocalizationSettings.Instance.GetAvailableLocales();
            var text = new GameObject("Coin", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            var localizeString = text.gameObject.AddComponent<LocalizeString>();

            localizeString.SetTable("UI");
            localizeString.SetEntry("Result_Coin", new Dictionary<string, object> { ["coin"] = 12 });
            Assert.Equal("12枚獲得", text.text);
            LocalizationSettings.SelectedLocale = locales.GetLocale("en");
            Assert.Equal("Got 12 coins", text.text);
            // Switched off it keeps its text; switched on again it shows the locale selected meanwhile.
            localizeString.enabled = false;
            LocalizationSettings.SelectedLocale = locales.GetLocale("ja");
            Assert.Equal("Got 12 coins", text.text);
            localizeString.enabled = true;
            Assert.Equal("12枚獲得", text.text);
        }

        private static bool SelectionFrameShown(YesNoDialogButton button) => button.transform.Find("Frame").GetComponent<Image>().enabled;

        private static void Press(ButtonControl control)
        {
            control.StandInPress();
            Frames(1);
            control.StandInRelease();
            Frames(3);
        }

        // The dialog prefab: view and presenter on the root, a one-row scroll view, the message and timer texts; buttons from their own prefab.
        private static GameObject YesNoDialogPrefab()
        {
            var prefab = Prefabs.Create("YesNoDialog", typeof(RectTransform), typeof(ZenAutoInjecter), typeof(YesNoDialogModalView), typeof(YesNoDialogPresenter));
            var scrollView = Child(prefab, "ScrollView", typeof(ScrollRect), typeof(HorizontalLayoutGroup), typeof(HorizontalScrollView));
            var content = Child(scrollView, "Content");
            scrollView.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
            Serialized.Set(scrollView.GetComponent<HorizontalScrollView>(), "scrollRect", scrollView.GetComponent<ScrollRect>());
            Serialized.Set(scrollView.GetComponent<HorizontalScrollView>(), "horizontalLayoutGroup", scrollView.GetComponent<HorizontalLayoutGroup>());
            Serialized.Set(scrollView.GetComponent<HorizontalScrollView>(), "viewCount", 2);
            var view = prefab.GetComponent<YesNoDialogModalView>();
            Serialized.Set(view, "horizontalScrollView", scrollView.GetComponent<HorizontalScrollView>());
            Serialized.Set(view, "dialogButtonPrefab", YesNoDialogButtonPrefab());
            Serialized.Set(view, "messageLocalizeString", LocalizedText(Child(prefab, "Message", typeof(TextMeshProUGUI), typeof(LocalizeString))));
            Serialized.Set(view, "timerString", Child(prefab, "Timer", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Serialized.Set(prefab.GetComponent<YesNoDialogPresenter>(), "modalView", view);
            return prefab;
        }

        private static YesNoDialogButton YesNoDialogButtonPrefab()
        {
            var prefab = Prefabs.Create("DialogButton", typeof(RectTransform), typeof(Image), typeof(UIButton), typeof(YesNoDialogButton));
            var label = Child(prefab, "Label", typeof(TextMeshProUGUI), typeof(LocalizeString));
            var button = prefab.GetComponent<YesNoDialogButton>();
            Serialized.Set(button, "button", prefab.GetComponent<UIButton>());
            Serialized.Set(button, "buttonImage", prefab.GetComponent<Image>());
            Serialized.Set(button, "selectionFrameImage", Child(prefab, "Frame", typeof(Image)).GetComponent<Image>());
            Serialized.Set(button, "labelText", label.GetComponent<TextMeshProUGUI>());
            Serialized.Set(button, "localizeString", LocalizedText(label));
            return button;
        }

        // A LocalizeString reading the "UI" table, as set on the prefab.
        private static LocalizeString LocalizedText(GameObject gameObject)
        {
            var localizeString = gameObject.GetComponent<LocalizeString>();
            Serialized.Set(localizeString, "stringReference", new UnityEngine.Localization.LocalizedString { TableReference = "UI" });
            return localizeString;
        }

        private static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var child = Prefabs.Create(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
