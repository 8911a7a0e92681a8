/*
 * Drives the game's menus end to end: each test builds page, row and dialog prefabs at runtime,
 * puts them in one list that the page and modal containers are given, and then steers the UI with
 * gamepad presses and frame steps. The constructor gives the project installer blank
 * ScriptableObject data. The Options and MapCollection setups then fill only what a test needs,
 * reached through Asset, before a ProjectContext is added to that installer's object. The tests
 * cover the title's options (sound volume, settings language, key rebinding, the yes/no dialog)
 * and the map's collection shop and status menu. They assert on mixer values, bindings, saved data
 * and the selected objects. Each prefab is added to pages before the press that loads it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Gardador.SBW.Tests
{
    // Menu jobs on the project context and a scene's installers (blank data but what a test fills); page prefabs built here.
    public class MenuJobTests : EngineTest
    {
        /// <summary>
        /// Reflection flags for a type's own instance fields, public or private. Because of
        /// DeclaredOnly, fields inherited from a base class are not seen, so Blank and Asset only
        /// fill and find fields declared on the installer's own type.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Filled by Blank with the project installer first, and in MapCollection with the map
        /// scene context's installers after it. Asset searches in this order, so a project field
        /// wins over a map field of the same type.
        /// </summary>
        private readonly List<MonoInstaller> installers = new List<MonoInstaller>();
        /// <summary>
        /// Every page prefab made by Page, plus the dialogs and reveal page that tests add. Each
        /// PrefabLoader in this file is constructed with this same list object.
        /// </summary>
        private readonly List<GameObject> pages = new List<GameObject>();

        public MenuJobTests()
        {
            // The flag is static, so it is reset before this test's containers are built. xUnit
            // makes a new instance of the test class for each test, so this runs once per test.
            SavefileService.initialized = false;
            // Title is made first in Single mode. Options later finds it by name to make it the
            // active scene again.
            Scenes.Create("Title", LoadSceneMode.Single);
            // The project installer lives on an object named ProjectContext and is installers[0].
            // Options and MapCollection add the ProjectContext component to this object only after
            // the test's data are filled.
            var project = Blank(new GameObject("ProjectContext").AddComponent<ProjectInstaller>());
            // Set takes name/value pairs. The screen service prefab carries the fade, loading,
            // iris shot and auto-save notice controllers on one root, and it is wired before its
            // ScreenService is taken as the field value.
            Set(project, "playerInputPrefab", Wiring.PlayerInputPrefab(), "screenServicePrefab", Wire(Prefabs.Create("ScreenService", typeof(ScreenService), typeof(AutoSaveNoticeController), typeof(FadeController), typeof(LoadingController), typeof(LoadingView),
                typeof(IrisShotController), typeof(Image), typeof(CanvasGroup))).GetComponent<ScreenService>(), "systemOptionPrefab", Wiring.SystemOptionPrefab());
        }

        /// <summary>
        /// Looks at each field declared on the installer's type whose type is ScriptableObject or
        /// derives from it. Each one gets a fresh ScriptableObject.CreateInstance of the field's
        /// declared type, so no data asset starts null. The installer is then recorded for Asset.
        /// </summary>
        private T Blank<T>(T installer) where T : MonoInstaller
        {
            foreach (var field in installer.GetType().GetFields(Fields).Where(field => typeof(ScriptableObject).IsAssignableFrom(field.FieldType)))
            {
                field.SetValue(installer, ScriptableObject.CreateInstance(field.FieldType));
            }
            installers.Add(installer);
            return installer;
        }

        /// <summary>
        /// Returns the value of the first field whose type is exactly T, searching installers in
        /// list order. A field of a subtype of T does not match. First throws
        /// InvalidOperationException when nothing matches. The object returned is the live instance
        /// in the installer, so a Set on it changes what the installer will bind.
        /// </summary>
        private T Asset<T>() => installers.SelectMany(installer => installer.GetType().GetFields(Fields).Where(field => field.FieldType == typeof(T)).Select(field => (T)field.GetValue(installer))).First();

        /// <summary>
        /// Walks the arguments as name/value pairs. For (target, "a", 1, "b", 2) it calls
        /// Serialized.Set twice, at index 0 and at index 2. An odd count throws
        /// IndexOutOfRangeException on the last name, and a non-string name throws
        /// InvalidCastException. The target is returned so Set calls can nest as values of other
        /// Set calls.
        /// </summary>
        private static T Set<T>(T target, params object[] fields)
        {
            for (var index = 0; index < fields.Length; index += 2)
            {
                Serialized.Set(target, (string)fields[index], fields[index + 1]);
            }
            return target;
        }

        private static GameObject Wire(GameObject root) => Wiring.Wire(root);

        // As the boot and a new game do: the play timer and save service set up, the starting data in place.
        private static void NewGame(DiContainer container)
        {
            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();
            Wiring.NewGame(container);
        }

        /// <summary>
        /// Every page gets a RectTransform and a ZenAutoInjecter ahead of its own components and is
        /// recorded in pages. The key passed here is the same string the key data hold; for
        /// example, Page("Menu") answers optionMainMenuViewKey "Menu".
        /// </summary>
        private GameObject Page(string key, params Type[] components)
        {
            var page = Prefabs.Create(key, new[] { typeof(RectTransform), typeof(ZenAutoInjecter) }.Concat(components).ToArray());
            pages.Add(page);
            return page;
        }

        // A page container inside a page prefab, loading this test's pages.
        private void Pages(GameObject page, string name) => Part(page, name, typeof(PageContainer)).GetComponent<PageContainer>().AssetLoader = new PrefabLoader(pages);

        private static GameObject Part(GameObject parent, string name, params Type[] components) => Wiring.Part(parent, name, components);

        // A one-column scroll list with its content, and a cursor.
        private static void List(GameObject page, Type cursor)
        {
            // The list's ScrollRect scrolls its Content child, a vertical layout. viewCount 5 is
            // given to the VerticalScrollView.
            var list = Part(page, "List", typeof(ScrollRect), typeof(VerticalScrollView));
            list.GetComponent<ScrollRect>().content = Part(list, "Content", typeof(VerticalLayoutGroup)).GetComponent<RectTransform>();
            Set(list.GetComponent<VerticalScrollView>(), "viewCount", 5);
            // The cursor object carries an Image, a text, a LocalizeString, a ScrollText and the
            // cursor type the caller passes, either DescriptionTextCursor or Cursor.
            var image = Part(page, "Cursor", typeof(Image), typeof(TextMeshProUGUI), typeof(LocalizeString), typeof(ScrollText), cursor).GetComponent<Image>();
            // GetComponent(cursor) looks the cursor up by the Type given, and its graphics array
            // holds only the cursor's own Image.
            Set(image.GetComponent(cursor), "graphics", new Graphic[] { image });
        }

        /// <summary>
        /// A wired button row: UIButton, text and LocalizeString plus the given component. The row
        /// is returned as that component, so callers can assign it directly as a view's prefab
        /// field.
        /// </summary>
        private static Component Row(string name, Type type) => Wire(Prefabs.Create(name, typeof(RectTransform), typeof(UIButton), typeof(TextMeshProUGUI), typeof(LocalizeString), type)).GetComponent(type);

        /// <summary>
        /// Tests with one pad press through this. The two-player test stores it in a local before
        /// adding the second gamepad and presses through the locals from then on.
        /// </summary>
        private static Gamepad Pad => Gamepad.current;

        /// <summary>
        /// Slot 0 is the pad that joined first. Slot 1 is the device registered later, as at 248.
        /// </summary>
        private static PlayerInput Slot(int index) => PcPlayerInputAssigner.TryGetDeviceForSlot(index);

        /// <summary>
        /// Reads effectivePath of the action's first binding. That is the override path when one is
        /// set, otherwise the declared path. The name may be map-qualified ("Gaming/Jump") or bare
        /// ("Jump"). An action that is not found gives null and a NullReferenceException here.
        /// </summary>
        private static string Bound(int slot, string action) => Slot(slot).actions.FindAction(action).bindings[0].effectivePath;

        /// <summary>
        /// Holds the control down for one frame, then lets two more frames pass after the release,
        /// so every Press advances three frames in all.
        /// </summary>
        private static void Press(ButtonControl button)
        {
            button.StandInPress();
            Frames(1);
            button.StandInRelease();
            Frames(2);
        }

        // The title's options as its menu opens them (SequenceJobTests.Title, its menu showing Option), down to the main menu: buttons Sound, Controller, Setting.
        private DiContainer Options(params ScriptableObject[] data)
        {
            // The project context, its save service and play timer started as the boot does; the GameBase scene under the title, its voices loaded.
            installers[0].gameObject.AddComponent<ProjectContext>().Container.Resolve<ISaveLoadEventSetter>().Initialize();
            // The play timer is made here as NewGame does it, after the save/load setter of the
            // new project container is initialized.
            new GameObject("ElapsedTimeManager").AddComponent<ElapsedTimeManager>();
            // New GameObjects go into the active scene, so GameBase is made active while
            // Wiring.GameBase builds its objects.
            SceneManager.SetActiveScene(Scenes.Create("GameBase"));
            Wiring.GameBase();
            // Title becomes active again so the title and its option pages are built in the Title
            // scene.
            SceneManager.SetActiveScene(SceneManager.GetSceneByName("Title"));
            // The keys the option presenters look up. Each value matches a Page key or a Pages
            // container name in this file: "Top" and "TopPages" at 128, "Option" and
            // "OptionPageContainer" at 139, "Menu" at 140, "Sound", "Setting" and "Rebind" in the
            // tests.
            var keys = Set(ScriptableObject.CreateInstance<OptionKeyData>(), "topOptionViewKey", "Top", "optionViewKey", "Option", "optionMainMenuViewKey", "Menu", "soundOptionMenuViewKey", "Sound",
                "settingOptionMenuViewKey", "Setting", "keyRebindOptionMenuViewKey", "Rebind", "topOptionPageContainerKey", "TopPages", "optionPageContainerKey", "OptionPageContainer");
            // This order is the main menu's row order: Sound is row 0, Controller row 1, Setting
            // row 2. From the first row, one dpad down plus south opens the rebind page, and two
            // downs plus south open the settings page.
            var types = new List<OptionButtonType> { OptionButtonType.Sound, OptionButtonType.Controller, OptionButtonType.Setting };
            // The same three types are both the button data and the list shown for OptionType.Top.
            var buttons = Set(ScriptableObject.CreateInstance<OptionButtonsData>(), "optionButtonDataList", types.Select(type => Set(new OptionButtonData(), "type", type)).ToList(),
                "showOptionButtonTypeList", new List<ShowOptionButtonList> { Set(new ShowOptionButtonList(), "type", OptionType.Top, "showOptionButtonTypeList", types) });
            // The title menu shows only its Option button, so SequenceJobTests.TitleMenu()[0] at
            // 131 is that button.
            var title = Set(ScriptableObject.CreateInstance<TitleMenuButtonsData>(), "titleMenuButtonDataList", new List<TitleMenuButtonData> { Set(new TitleMenuButtonData(), "type", TitleMenuButtonType.Option) },
                "showTitleMenuButtonTypeList", new List<TitleMenuButtonType> { TitleMenuButtonType.Option });
            // The test's own data come first, followed by the keys, option buttons and title
            // buttons made here.
            var container = SequenceJobTests.Title(data.Append(keys).Append(buttons).Append(title), pages);
            // The Top page carries its own event system and input module, and a TopPages container
            // loading this test's pages.
            Pages(Page("Top", typeof(BaseOptionPageView), typeof(TopOptionPresenter), typeof(MultiplayerEventSystem), typeof(InputSystemUIInputModule), typeof(KeyGuideParent)), "TopPages");
            OptionMenu();
            // Every page made so far is wired here. Pages that tests add after Options are wired
            // by the tests themselves, as at 158 and 194.
            pages.ForEach(page => Wire(page));
            ((UIButton)SequenceJobTests.TitleMenu()[0].Button).OnSubmit(null);
            Frames(5);
            return container;
        }

        // The option page holding the option container, and the main menu it opens there.
        private void OptionMenu()
        {
            // The Option page holds OptionPageContainer, into which the main menu and then a
            // sub-page are pushed. Tests read Pages[1] as the open sub-page, and Assert.Single on
            // Pages for the main menu alone.
            Pages(Page("Option", typeof(OptionPageView), typeof(OptionPresenter)), "OptionPageContainer");
            var menu = Page("Menu", typeof(OptionMainMenuPageView), typeof(OptionMainMenuPresenter));
            // Selected rows show yellow text and the others white, which is what
            // OptionButtonColors reads back.
            Set(menu.GetComponent<OptionMainMenuPageView>(), "optionButtonPrefab", Set(Row("OptionButton", typeof(OptionButton)), "selectedColor", Color.yellow, "deselectedColor", Color.white));
            List(menu, typeof(DescriptionTextCursor));
        }

        [Fact]
        public void TheOptionsMenuOpensTheSoundPageWhereAStickPushStepsTheBgmVolumeByOnePercent()
        {
            var container = Options(Set(ScriptableObject.CreateInstance<SoundOptionButtonsData>(), "soundOptionButtonDataList", new List<SoundOptionButtonData> { new SoundOptionButtonData() },
                "showSoundOptionButtonTypeList", new List<SoundOptionButtonType> { SoundOptionButtonType.BGM }));
            var mixer = container.Resolve<SystemOptionSettings>().AudioMixer;
            // BGM starts at 0.5 before the Sound page opens. One right step is expected to make it
            // 0.51, as checked at 167.
            mixer.SetVolume(AudioMixerExtension.BGM_MasterVolume, 0.5f);
            var sound = Page("Sound", typeof(SoundOptionMenuPageView), typeof(SoundOptionMenuPresenter));
            var button = Row("SoundButton", typeof(SoundOptionButton));
            Part(button.gameObject, "Slider", typeof(Slider));
            Set(sound.GetComponent<SoundOptionMenuPageView>(), "soundOptionButtonPrefab", Wire(button.gameObject).GetComponent<SoundOptionButton>());
            // The push at 162 lasts only two frames, and the test expects exactly one step of 0.01
            // from it.
            Set(sound.GetComponent<SoundOptionMenuPresenter>(), "audioMixer", mixer, "pressSeconds", 0.5f, "pressedIntervalSeconds", 0.1f);
            List(sound, typeof(Cursor));
            Wire(sound);
            var options = PageContainer.Find("OptionPageContainer");
            // South on the first main-menu row, Sound, opens the Sound page as the container's
            // second page.
            Press(Pad.buttonSouth);
            Assert.IsType<SoundOptionMenuPageView>(options.Pages[1]);
            Pad.leftStick.StandInSet(Vector2.right);
            Frames(2);
            Pad.leftStick.StandInSet(Vector2.zero);
            Frames(2);
            // GetFloat returns false if the parameter is not exposed. The value is in decibels and
            // is turned back to a linear volume for the check.
            Assert.True(mixer.GetFloat(AudioMixerExtension.BGM_MasterVolume, out var decibel));
            // Both values are rounded to four decimals: 0.51004 passes, 0.5101 fails.
            Assert.Equal(0.51f, SoundUtility.DecibelToVolume(decibel), 4);

            // East cancels back to the main menu alone.
            Press(Pad.buttonEast);
            Assert.IsType<OptionMainMenuPageView>(Assert.Single(options.Pages));
            // The selected button's text shows the selected colour, the others the deselected one; down moves it.
            Assert.Equal(new[] { Color.yellow, Color.white, Color.white }, OptionButtonColors());
            Press(Pad.dpad.down);
            Assert.Equal(new[] { Color.white, Color.yellow, Color.white }, OptionButtonColors());
        }

        /// <summary>
        /// The text colour of each OptionButton under the main menu view, in hierarchy order.
        /// FindObjectOfType gives null if the view is gone, and the call then throws.
        /// </summary>
        private static IEnumerable<Color> OptionButtonColors() => Object.FindObjectOfType<OptionMainMenuPageView>().GetComponentsInChildren<OptionButton>().Select(button => button.GetComponent<TextMeshProUGUI>().color);

        // The settings page lists the voice languages that the GameBase scene loaded: its voice language row shows the loaded one (ja,
        // the title's text locale), first of two. Stepping it to en and leaving, Yes in the language dialog changes the voices behind the
        // loading screen: only en's voice set stays.
        [Fact]
        public void TheSettingsPageListsTheVoiceLanguagesLoadedUnderTheTitle()
        {
            // Three sound rows, BGM, SE and Voice, ahead of the settings rows.
            var sounds = new[] { SoundOptionButtonType.BGM, SoundOptionButtonType.SE, SoundOptionButtonType.Voice }.Select(type => Set(new SoundOptionButtonData(), "type", type)).ToList();
            // One text language entry, the currently selected locale. The yes/no key "YesNoDialog"
            // matches the name of the dialog added at 203.
            Options(Set(ScriptableObject.CreateInstance<SoundOptionButtonsData>(), "soundOptionButtonDataList", sounds), Set(ScriptableObject.CreateInstance<YesNoDialogUIKeyData>(), "yesNoDialogViewKey", "YesNoDialog"),
                Set(ScriptableObject.CreateInstance<LanguageOptionButtonsData>(), "textLanguageDataList", new List<LanguageOptionButtonData> { Set(new LanguageOptionButtonData(), "locale", LocalizationSettings.SelectedLocale) }));
            var page = Page("Setting", typeof(SettingOptionMenuPageView), typeof(SettingOptionMenuPagePresenter));
            // A settings row has a button, a text child with a LocalizeString and a slider child.
            var item = Prefabs.Create("SettingItem", typeof(RectTransform), typeof(UIButton), typeof(SettingOptionItem));
            Part(item, "Text", typeof(TextMeshProUGUI), typeof(LocalizeString));
            Part(item, "Slider", typeof(Slider));
            Set(page.GetComponent<SettingOptionMenuPageView>(), "itemPrefab", Wire(item).GetComponent<SettingOptionItem>());
            List(page, typeof(Cursor));
            Wire(page);
            // Two downs from Sound reach Setting (row 2), then south opens it.
            Press(Pad.dpad.down);
            Press(Pad.dpad.down);
            Press(Pad.buttonSouth);

            // Buttons[5] is the sixth row of the settings view, the voice language row.
            var voices = (SettingOptionItem)Assert.IsType<SettingOptionMenuPageView>(PageContainer.Find("OptionPageContainer").Pages[1]).Buttons[5];
            // stringReference is a private field of LocalizeString, so it is read by reflection to
            // get the row's table entry.
            var text = (LocalizedString)typeof(LocalizeString).GetField("stringReference", Fields).GetValue(voices.GetComponentInChildren<LocalizeString>());
            // All three values are compared in one tuple. Only the right arrow is shown because ja
            // is the first of two languages.
            Assert.Equal(("Voice_ja", false, true), (text.TableEntryReference.Key, voices.transform.Find("leftArrow").gameObject.activeSelf, voices.transform.Find("rightArrow").gameObject.activeSelf));

            // The dialog must be in pages before the language change asks for it.
            pages.Add(YesNoDialogPrefab());
            // Five downs move the cursor from row 0 to row 5, the voice language row.
            Enumerable.Range(0, 5).ToList().ForEach(_ => Press(Pad.dpad.down));
            // The right push steps the voice language from ja to en.
            Pad.leftStick.StandInSet(Vector2.right);
            Frames(2);
            Pad.leftStick.StandInSet(Vector2.zero);
            // East leaves the page and the language dialog opens. Left moves to Yes, as in the
            // dialog test, where No starts selected. South confirms.
            new[] { Pad.buttonEast, Pad.dpad.left, Pad.buttonSouth }.ToList().ForEach(Press);
            // Waits until the settings page has been popped and only the main menu remains.
            Wiring.RunUntil(() => PageContainer.Find("OptionPageContainer").Pages.Count == 1);
            // Only one TalkVoiceRepository remains, the en clone.
            Assert.Equal("Voices_en(Clone)", Assert.Single(Object.FindObjectsOfType<TalkVoiceRepository>()).name);
        }

        // The key rebind page: rows for Gaming/Jump, UI/Navigate, Submit and Cancel, the given one first; the first is selected.
        private void KeyRebindPage(string first = "Jump")
        {
            // Four rows of map, action and gamepad control.
            var data = ScriptableObject.CreateInstance<KeyRebindData>();
            // OrderBy on a bool puts false before true, so the row whose action equals first comes
            // first and the rest keep their order, because OrderBy is stable. With "Submit" the
            // order is Submit, Jump, Navigate, Cancel; with the default "Jump" it is unchanged.
            data.maps = new[] { ("Gaming", "Jump", "buttonSouth"), ("UI", "Navigate", "dpad"), ("UI", "Submit", "buttonSouth"), ("UI", "Cancel", "buttonEast") }.OrderBy(row => row.Item2 != first)
                .Select(row => new KeyRebindData.MapData { mapName = row.Item1, actions = new[] { new KeyRebindData.ActionData { actionName = row.Item2, gamepadBindingPath = "<Gamepad>/" + row.Item3 } } }).ToArray();
            var page = Page("Rebind", typeof(KeyRebindView), typeof(KeyRebindPresenter));
            var row = Prefabs.Create("KeyRebindRow", typeof(RectTransform), typeof(UIButton), typeof(KeyRebindButton));
            Part(row, "Name", typeof(TextMeshProUGUI), typeof(LocalizeString));
            Part(row, "KeyGuide", typeof(KeyGuide));
            // The page gets its own YesNoDialogUIKeyData whose key matches the dialog prefab name
            // "YesNoDialog".
            Set(page.GetComponent<KeyRebindView>(), "keyRebindButtonPrefab", Wire(row).GetComponent<KeyRebindButton>(), "keyRebindData", data,
                "yesNoDialogUIKeyData", Set(ScriptableObject.CreateInstance<YesNoDialogUIKeyData>(), "yesNoDialogViewKey", "YesNoDialog"));
            List(page, typeof(Cursor));
            Wire(page);
        }

        [Fact]
        public void AButtonReboundOnTheControllerPageIsSavedOnLeavingAndAPadJoiningLaterGetsIt()
        {
            var container = Options();
            // With "Submit" first, the rows are Submit, Jump, Navigate, Cancel, which puts Jump
            // second.
            KeyRebindPage("Submit");
            var options = PageContainer.Find("OptionPageContainer");
            // One down from Sound selects Controller, and south opens the rebind page as the
            // container's second page.
            Press(Pad.dpad.down);
            Press(Pad.buttonSouth);
            Assert.IsType<KeyRebindView>(options.Pages[1]);

            // Down reaches the second row, Jump; Submit there waits for a button; the left trigger is taken. Cancel leaves and saves.
            Press(Pad.dpad.down);
            Press(Pad.buttonSouth);
            Press(Pad.leftTrigger);
            // The override is read from slot 0, the pad that made the change.
            Assert.Equal("<Gamepad>/leftTrigger", Bound(0, "Gaming/Jump"));
            Press(Pad.buttonEast);
            Assert.Single(options.Pages);
            // The gamepad rebind file for player 1 is written under DataPath by the time the page
            // has closed.
            Assert.True(File.Exists(Path.Combine(DataPath, "Steam", "Input", "KeyRebind_1_Gamepad.json")));

            // A second gamepad is registered after the save. Slot 1 then shows the same override,
            // taken from what was saved.
            Assert.True(container.Resolve<PcPlayerInputAssigner>().TryRegisterDevice(InputSystem.AddDevice<Gamepad>()));
            Assert.Equal("<Gamepad>/leftTrigger", Bound(1, "Gaming/Jump"));
        }

        /// <summary>
        /// Each case puts the given action on the first row and gives the path expected after west
        /// on it. Jump loses its binding and reads "", while Submit keeps buttonSouth.
        /// </summary>
        [Theory]
        [InlineData("Jump", "")]
        [InlineData("Submit", "<Gamepad>/buttonSouth")]
        public void DeletingABindingIsUndoneWhenItWouldLeaveTheMenuWithoutSubmit(string action, string left)
        {
            Options();
            KeyRebindPage(action);
            // Down and south open the rebind page. Its first row, the action under test, is
            // selected, and west acts on it.
            Press(Pad.dpad.down);
            Press(Pad.buttonSouth);

            Press(Pad.buttonWest);
            Assert.Equal(left, Bound(0, action));
        }

        [Fact]
        public void APadPressOnSubmitAnswersTheYesNoDialogWithTheButtonItSelectedAndClosesIt()
        {
            // The dialog's message and its Yes and No labels are added to the ja UI table before
            // the options are built.
            var strings = LocalizationSettings.StringDatabase;
            strings.StandInAdd("ja", "UI", "Option_Controller_Restore_Default_Dialog", "初期設定に戻しますか？");
            strings.StandInAdd("ja", "UI", "Common_Dialogue_YesMessage", "はい");
            strings.StandInAdd("ja", "UI", "Common_Dialogue_NoMessage", "いいえ");
            Options();
            KeyRebindPage();
            pages.Add(YesNoDialogPrefab());
            // The event system whose selection the test follows through the dialog and back to the
            // row.
            var eventSystem = Object.FindObjectOfType<MultiplayerEventSystem>();
            Press(Pad.dpad.down);
            Press(Pad.buttonSouth);
            // Jump rebound to the left trigger, then the page's restore-default button asks first.
            Press(Pad.buttonSouth);
            Press(Pad.leftTrigger);
            // The rebind row selected before the dialog opens. Focus is expected back on it after
            // the dialog closes.
            var row = eventSystem.currentSelectedGameObject;
            Press(Pad.buttonNorth);

            // The dialog opens in MainModalContainer as its only modal.
            var modals = ModalContainer.Find("MainModalContainer");
            var dialog = Assert.Single(modals.Modals);
            var buttons = dialog.GetComponentsInChildren<YesNoDialogButton>();
            Assert.Equal("初期設定に戻しますか？", dialog.transform.Find("Message").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal(new[] { "はい", "いいえ" }, buttons.Select(button => button.GetComponentInChildren<TextMeshProUGUI>().text));
            // No, the second button, starts selected, and only its selection frame is shown.
            Assert.Same(buttons[1].gameObject, eventSystem.currentSelectedGameObject);
            Assert.Equal(new[] { false, true }, buttons.Select(SelectionFrameShown));

            // Left moves the selection and its frame to Yes.
            Press(Pad.dpad.left);
            Assert.Same(buttons[0].gameObject, eventSystem.currentSelectedGameObject);
            Assert.Equal(new[] { true, false }, buttons.Select(SelectionFrameShown));
            // The rebind is unchanged while the dialog is still open.
            Assert.Equal("<Gamepad>/leftTrigger", Bound(0, "Gaming/Jump"));
            // Yes restores the default, buttonSouth, and closes the dialog.
            Press(Pad.buttonSouth);
            Assert.Equal("<Gamepad>/buttonSouth", Bound(0, "Gaming/Jump"));
            Assert.Empty(modals.Modals);
            // Unity's == on a destroyed object is true, while the C# reference itself is not null,
            // so Assert.Null would not hold here.
            Assert.True(dialog == null);
            Assert.Same(row, eventSystem.currentSelectedGameObject);
        }

        /// <summary>
        /// A button counts as selected when the Image on its Frame child is enabled.
        /// </summary>
        private static bool SelectionFrameShown(YesNoDialogButton button) => button.transform.Find("Frame").GetComponent<Image>().enabled;

        // The dialog prefab: view and presenter on the root, a one-row scroll view, the message and timer texts; buttons from their own prefab.
        private static GameObject YesNoDialogPrefab(string name = "YesNoDialog", Type viewType = null, Type presenterType = null)
        {
            var prefab = Prefabs.Create(name, typeof(RectTransform), typeof(ZenAutoInjecter), viewType ?? typeof(YesNoDialogModalView), presenterType ?? typeof(YesNoDialogPresenter));
            var scrollView = Part(prefab, "ScrollView", typeof(ScrollRect), typeof(HorizontalLayoutGroup), typeof(HorizontalScrollView));
            var content = Part(scrollView, "Content");
            scrollView.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
            // The horizontal scroll view gets its ScrollRect, its layout group and viewCount 2,
            // one for each of the Yes and No buttons.
            Serialized.Set(scrollView.GetComponent<HorizontalScrollView>(), "scrollRect", scrollView.GetComponent<ScrollRect>());
            Serialized.Set(scrollView.GetComponent<HorizontalScrollView>(), "horizontalLayoutGroup", scrollView.GetComponent<HorizontalLayoutGroup>());
            Serialized.Set(scrollView.GetComponent<HorizontalScrollView>(), "viewCount", 2);
            var view = prefab.GetComponent<YesNoDialogModalView>();
            Serialized.Set(view, "horizontalScrollView", scrollView.GetComponent<HorizontalScrollView>());
            // Yes and No buttons come from their own prefab, which is made anew on each call.
            Serialized.Set(view, "dialogButtonPrefab", YesNoDialogButtonPrefab());
            Serialized.Set(view, "messageLocalizeString", LocalizedText(Part(prefab, "Message", typeof(TextMeshProUGUI), typeof(LocalizeString))));
            // The timer text only gets a TextMeshProUGUI, with no LocalizeString.
            Serialized.Set(view, "timerString", Part(prefab, "Timer", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            Serialized.Set(prefab.GetComponent<YesNoDialogPresenter>(), "modalView", view);
            return prefab;
        }

        private static YesNoDialogButton YesNoDialogButtonPrefab()
        {
            // The Image on the root is the button image; the Frame child's Image is the selection
            // frame that SelectionFrameShown reads.
            var prefab = Prefabs.Create("DialogButton", typeof(RectTransform), typeof(Image), typeof(UIButton), typeof(YesNoDialogButton));
            var label = Part(prefab, "Label", typeof(TextMeshProUGUI), typeof(LocalizeString));
            var button = prefab.GetComponent<YesNoDialogButton>();
            Serialized.Set(button, "button", prefab.GetComponent<UIButton>());
            Serialized.Set(button, "buttonImage", prefab.GetComponent<Image>());
            Serialized.Set(button, "selectionFrameImage", Part(prefab, "Frame", typeof(Image)).GetComponent<Image>());
            Serialized.Set(button, "labelText", label.GetComponent<TextMeshProUGUI>());
            // The label's LocalizeString also reads the UI table, where the test added the Yes and
            // No texts.
            Serialized.Set(button, "localizeString", LocalizedText(label));
            return button;
        }

        // A LocalizeString reading the "UI" table, as set on the prefab.
        private static LocalizeString LocalizedText(GameObject gameObject)
        {
            var localizeString = gameObject.GetComponent<LocalizeString>();
            // Only the table is set here, with no entry key.
            Serialized.Set(localizeString, "stringReference", new UnityEngine.Localization.LocalizedString { TableReference = "UI" });
            return localizeString;
        }

        // Map 1 (WorldJobTests.MapScene) as the title's continue shows it, on a new game, the pad's map player's model loaded by its
        // address; its main pages hold the map's options down to the main menu (Collection), the collection menu (its one category,
        // sound) and the sound collection.
        private (DiContainer project, DiContainer map) MapCollection(Action data)
        {
            // Stage data: lastWorld 2 and three stages per world.
            Set(Asset<StageListData>(), "lastWorld", 2, "stageCountPerWorld", 3);
            // One world, id 0, whose map key "Map1" matches the scene made at 377.
            Set(Asset<WorldMasterData>(), "worldDataList", new List<WorldData> { Set(new WorldData(), "id", 0, "stageSelectMapKey", "Map1", "crestReferenceSprite", new AssetReferenceSprite("Crest")) });
            // The player model prefab. Its name is used as the address of the default model at
            // 356.
            var model = Wire(Prefabs.Create("NickModel", typeof(PlayerModel), typeof(Animator), typeof(PlayerAccessoryChanger)));
            // A single float locomotion transition under the key "Locomotion", holding a blank
            // controller asset.
            var locomotion = Set(new Float1ControllerTransitionAssetPair(), "key", "Locomotion", "assetTransition", new Animancer.Float1ControllerTransitionAsset.UnShared { Asset = ScriptableObject.CreateInstance<Animancer.Float1ControllerTransitionAsset>() });
            Set(model.GetComponent<PlayerModel>(), "animationAssetList", Set(ScriptableObject.CreateInstance<PlayerAnimationAssetList>(), "assetPairs", new TransitionAssetPair[0], "float1AssetPairs", new[] { locomotion }));
            Set(Asset<PlayerModelPrefabListData>(), "defaultModels", new[] { new AssetReferenceGameObject(model.name) });
            // The test's data run after these defaults and before the ProjectContext is added, so
            // they can override them. The two-player test reads DefaultModels[0] and doubles it.
            data();
            // The ProjectContext is added only now, when all project data are filled.
            var project = installers[0].gameObject.AddComponent<ProjectContext>().Container;
            NewGame(project);
            // The map's option page, with its own event system, input module and a name panel,
            // holds the MapOptionPages container.
            var mapOption = Page("MapOption", typeof(StageSelectMapOptionPageView), typeof(StageSelectMapOptionPresenter), typeof(MultiplayerEventSystem), typeof(InputSystemUIInputModule), typeof(KeyGuideParent));
            Part(mapOption, "NamePanel", typeof(StageSelectPlayerNamePanel), typeof(Image), typeof(TextMeshProUGUI), typeof(KeyGuide));
            Pages(mapOption, "MapOptionPages");
            // The same Option and Menu pages as the title's options, loaded from pages by their
            // keys.
            OptionMenu();
            var collectionMenu = Page("CollectionMenu", typeof(CollectionSelectMenuPageView), typeof(CollectionSelectMenuPresenter));
            var category = Wire(Prefabs.Create("CategoryButton", typeof(RectTransform), typeof(UIButton), typeof(Image), typeof(TextMeshProUGUI), typeof(LocalizeString), typeof(CollectionCategoryButton)));
            Set(collectionMenu.GetComponent<CollectionSelectMenuPageView>(), "buttonPrefab", category.GetComponent<CollectionCategoryButton>());
            Part(collectionMenu, "Coins", typeof(SushiCoinCounterView), typeof(TextMeshProUGUI), typeof(LeTai.TrueShadow.TrueShadow), typeof(DG.Tweening.DOTweenAnimation));
            Part(collectionMenu, "NamePanel", typeof(StageSelectPlayerNamePanel), typeof(Image), typeof(TextMeshProUGUI), typeof(KeyGuide));
            // The collection menu holds the Collection container, into which the category's page,
            // SoundCollection, is pushed.
            Pages(collectionMenu, "Collection");
            var page = Page("SoundCollection", typeof(SoundCollectionMenuPageView), typeof(SoundCollectionMenuPresenter), typeof(CollectionListPresenter), typeof(CollectionList), typeof(CollectionPreviewImageUpdater), typeof(Image), typeof(TextMeshProUGUI), typeof(LocalizeString));
            Part(page, "Decide", typeof(KeyGuide), typeof(CollectionListDecideKeyGuide));
            // A sound list item prefab whose Name child carries a scrolling localized text.
            var item = Prefabs.Create("SoundItem", typeof(RectTransform), typeof(TextMeshProUGUI), typeof(SoundCollectionListItem));
            Part(item, "Name", typeof(TextMeshProUGUI), typeof(LocalizeString), typeof(ScrollText));
            Set(page.GetComponent<CollectionList>(), "buttonPrefab", Row("CollectionButton", typeof(CollectionListButton)), "itemPrefab", Wire(item).GetComponent<SoundCollectionListItem>());
            List(page, typeof(Cursor));
            // All pages made so far are wired before the map scene exists.
            pages.ForEach(each => Wire(each));
            // Map1 is made additive and active, so the map objects that follow go into it.
            SceneManager.SetActiveScene(Scenes.Create("Map1", LoadSceneMode.Additive));
            // The unlock dialog and the reveal page that a purchase opens.
            var unlock = YesNoDialogPrefab("UnlockDialog", typeof(UnlockDialogModalView), typeof(UnlockDialogPresenter));
            Set(unlock.GetComponent<UnlockDialogModalView>(), "priceText", Part(unlock, "Price", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            pages.Add(Wire(unlock));
            TreasureResultPage();
            // The map's main modal container, named as mainModalContainerKey says at 387, loads
            // from the same pages list.
            new GameObject("MainModal", typeof(RectTransform)).AddComponent<ModalContainer>().AssetLoader = new PrefabLoader(pages);
            var map = WorldJobTests.MapScene(1, context =>
            {
                // The map context's installers are added after the project one, so Asset can reach
                // the map's data too. These are not passed through Blank.
                installers.AddRange(context.GetComponents<MonoInstaller>());
                Set(Asset<MainContainerKeyData>(), "mainModalContainerKey", "MainModal");
                Set(Asset<YesNoDialogUIKeyData>(), "unlockDialogViewKey", "UnlockDialog");
                Set(Asset<ResultKeyData>(), "treasureResultViewKey", "TreasureResult");
                // Asset<ItemListData>() returns the same list that the test's data filled, because
                // project installers are searched first.
                Set(Asset<ItemIconSpriteMasterData>(), "spriteMasterData", new List<ItemIconSpriteMasterData.SpriteMasterData>(), "itemListData", Asset<ItemListData>());
                Set(Asset<OptionKeyData>(), "stageSelectMapOptionViewKey", "MapOption", "stageSelectMapOptionPageContainerKey", "MapOptionPages", "optionViewKey", "Option", "optionMainMenuViewKey", "Menu",
                    "optionPageContainerKey", "OptionPageContainer", "collectionSelectMenuKey", "CollectionMenu");
                // Only the Collection button is shown on the map's options, so the main menu's
                // single row is Collection and south on it opens the collection menu.
                var types = new List<OptionButtonType> { OptionButtonType.Collection };
                Set(Asset<OptionButtonsData>(), "optionButtonDataList", types.Select(type => Set(new OptionButtonData(), "type", type)).ToList(),
                    "showOptionButtonTypeList", new List<ShowOptionButtonList> { Set(new ShowOptionButtonList(), "type", OptionType.StageSelectMap, "showOptionButtonTypeList", types) });
                // One category, keyed "SoundCollection", which is the page made at 370.
                Set(Asset<CollectionKeyData>(), "collectionSelectMenuPageContainerKey", "Collection", "categoryKeysData", new List<CollectionCategoryKeyData> { Set(new CollectionCategoryKeyData(), "key", "SoundCollection") });
                var icon = new AssetReferenceSprite("Sound");
                // The same sprite is used for the selected and unselected icon.
                Set(Asset<CollectionCategoryButtonsData>(), "collectionCategoryButtonDataList", new List<CollectionCategoryButtonData> { Set(new CollectionCategoryButtonData(), "selectedIconSprite", icon, "unselectedIconSprite", icon) });
            }, pages).container;
            Frames(2);
            // World 1, stage 1 is selected and the stage select UI call gets false, then the test
            // waits until the map's state is Playing.
            var selected = project.Resolve<ISelectedStageModelSetter>();
            selected.SelectedStage(1, 1);
            selected.ShowStageSelectMapUI(false);
            Wiring.RunUntil(() => map.Resolve<IStageSelectMapState>().Current.Value == StageSelectMapState.Playing);
            return (project, map);
        }

        // MapCollection with 100 coins, one item owned and one sold in world 1's shop for 30; the items' list is given under its field.
        private (DiContainer project, DiContainer map) MapShop(ItemData owned, ItemData sold, string listField, object list, ItemType type)
        {
            return MapCollection(() =>
            {
                // Both items go into the general list and also into the list field named by the
                // caller, for example "soundItems".
                Set(Asset<ItemListData>(), "items", new[] { owned, sold }, listField, list);
                // The sold item is unlocked in world 1's shop, the world the map is in.
                Set(Asset<ShopItemListData>(), "shopItems", new[] { new ShopItemUnlockData(sold.ID, 1) });
                // priceData is a private list, so it is read by reflection. Its element type is
                // the list's generic argument.
                var prices = (System.Collections.IList)typeof(CoinMasterData).GetField("priceData", Fields).GetValue(Asset<CoinMasterData>());
                // The price entry is built from (1, type, 30). With 100 starting coins, one
                // purchase leaves 70, as the tests assert.
                prices.Add(Activator.CreateInstance(prices.GetType().GetGenericArguments()[0], 1, type, 30));
                // The owned item is obtained from the start and the sold one is not, so the sold
                // one shows as purchasable.
                Set(Asset<ItemConditionSettings>(), "defaultObtainedItems", new[] { owned.ID });
                Set(Asset<GameSaveDataStartSetting>(), "sushiCoinCount", 100);
            });
        }

        // The reveal page: its texts, its big and default icons, the present box preview it opens, shown for a second.
        private void TreasureResultPage()
        {
            var page = Page("TreasureResult", typeof(TreasureResultPageView), typeof(TreasureResultPresenter), typeof(CanvasGroup), typeof(RawImage), typeof(DG.Tweening.DOTweenAnimation));
            Part(page, "Texts", typeof(TextMeshProUGUI), typeof(LocalizeString));
            // The icon data type is private and nested in the view, so the list of it is built
            // with MakeGenericType.
            var iconType = typeof(TreasureResultPageView).GetNestedType("ResultTreasureItemIconData", BindingFlags.NonPublic);
            var icons = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(iconType));
            foreach (var type in new[] { TreasureIconType.Big, TreasureIconType.Default })
            {
                // Each icon is a child named after its enum value plus "Icon", for example
                // "BigIcon", holding an Image and a TreasureItemIcon.
                icons.Add(Set(Activator.CreateInstance(iconType), "type", type, "resultTreasureItemIcon", Wire(Part(page, type + "Icon", typeof(Image), typeof(TreasureItemIcon))).GetComponent<TreasureItemIcon>()));
            }
            var box = Prefabs.Create("PresentBox", typeof(Camera), typeof(Animancer.AnimancerComponent), typeof(DG.Tweening.DOTweenAnimation), typeof(TreasureResultPresentBoxPreview));
            // The present box's open transition uses a blank AnimationClip.
            Set(box.GetComponent<TreasureResultPresentBoxPreview>(), "openClipTransition", new Animancer.ClipTransition { Clip = new AnimationClip() });
            // showTimeSeconds 1 is the second the reveal page is shown before it leaves on its
            // own.
            Set(page.GetComponent<TreasureResultPageView>(), "ResultTreasureItemIconDataList", icons, "presentBoxPreviewPrefab", Wire(box).GetComponent<TreasureResultPresentBoxPreview>(), "showTimeSeconds", 1f);
            Wire(page);
        }

        [Fact]
        public void TheSoundCollectionPlaysAnOwnedTrackAndBuysALockedOneWithCoins()
        {
            // One owned track and one locked track share a blank Excel row.
            var owned = new SoundItemData(ItemID.BGM_Tittle_A_01, new SoundItemExcelRow());
            var locked = new SoundItemData(ItemID.BGM_Menu_A_01, new SoundItemExcelRow());
            var (project, map) = MapShop(owned, locked, "soundItems", new[] { owned, locked }, ItemType.Sound);
            // Master Audio with the track's playlist, its loader (injected; the MasterAudio scene it loads as its file holds it), the BGM player.
            Wiring.MasterAudioScene();
            var audio = new GameObject("MasterAudio").AddComponent<MasterAudio>();
            // The playlist is named after the owned track's ID, which is the name BGMName is
            // expected to report at 466.
            audio.musicPlaylists = new List<MasterAudio.Playlist> { new MasterAudio.Playlist { playlistName = owned.ID.ToString() } };
            Set(audio.gameObject.AddComponent<MasterAudioLoader>(), "masterAudioScene", new AssetReferenceScene("MasterAudio"));
            audio.gameObject.AddComponent<ZenAutoInjecter>();
            Func<PlaylistController> playlist = () => new GameObject().AddComponent<PlaylistController>();
            // The BGM player's three controllers are each on a new object of their own.
            var bgm = Set(audio.gameObject.AddComponent<BGMPlayer>(), "bgmController", playlist(), "introController", playlist(), "synchronizeSEController", playlist());

            // The pad joins the map; its player's Start opens the options (it may buy), whose Collection opens the collection menu on its sound category.
            Press(Pad.buttonSouth);
            Frames(10);
            // Start opens the map options, whose only row is Collection. South on it opens the
            // collection menu.
            Press(Pad.startButton);
            Press(Pad.buttonSouth);
            Frames(5);
            var list = PageContainer.Find("Collection").GetComponentInChildren<CollectionList>();
            // The list header counts owned over total: one of two before buying.
            Assert.Equal("1 / 2", list.GetComponent<TextMeshProUGUI>().text);
            // Item 1, the locked track, is covered as purchasable.
            Assert.Equal(CollectionListItem.CoverType.Purchasable, list.GetItem(1).Content.CoverType);
            // Submit on the first row as the event system sends it (it is not selected here: see the report).
            list.GetComponentInChildren<UIButton>().OnSubmit(null);
            Frames(2);
            Assert.Equal(owned.ID.ToString(), bgm.BGMName);

            // Submit on the locked row asks to buy it; Yes shows the reveal page, which leaves on its own (the map's own save done first).
            Wiring.RunUntil(() => !project.Resolve<ISaveLoadEventSetter>().Busying);
            list.GetComponentsInChildren<UIButton>()[1].OnSubmit(null);
            Frames(5);
            ((UIButton)Object.FindObjectOfType<UnlockDialogModalView>().GetComponentsInChildren<YesNoDialogButton>()[0].Button).OnSubmit(null);
            // The reveal page is awaited first to appear and then to go.
            Wiring.RunUntil(() => Object.FindObjectOfType<TreasureResultPageView>() != null);
            Wiring.RunUntil(() => Object.FindObjectOfType<TreasureResultPageView>() == null);
            // 100 coins minus the price of 30.
            Assert.Equal(70, map.Resolve<SushiCoinHolder>().Count.Value);
            // Both tracks are owned now, so the header reads two of two.
            Assert.Equal("2 / 2", list.GetComponent<TextMeshProUGUI>().text);
            // Saved: the save took the items' state.
            Assert.True(map.Resolve<ISaveDataHolder>().GameSave.ItemAcquisitionDictionary.Dictionary[locked.ID].IsObtained);

            // Cancel goes back to the options, whose Collection button takes a submit again.
            var options = PageContainer.Find("OptionPageContainer");
            Press(Pad.buttonEast);
            Assert.IsType<OptionMainMenuPageView>(Assert.Single(options.Pages));
            // South on the main menu's Collection row pushes the collection menu again as the
            // container's last page.
            Press(Pad.buttonSouth);
            Frames(5);
            Assert.IsType<CollectionSelectMenuPageView>(options.Pages.Last());
        }

        // The status menu's pages as their prefabs hold them: the menu with its panel for one and for two players (its own page
        // container and event system), its coin counter and the status modal container; the top page (the given buttons), the
        // ability slots, the ability list, the costume page and the ready page; the map's keys to them and its equipment preview.
        private void StatusPages(params StatusTopButtonType[] buttons)
        {
            var status = Page("Status", typeof(StatusMenuPageView), typeof(StatusMenuPresenter));
            Part(status, "Coins", typeof(SushiCoinCounterView), typeof(TextMeshProUGUI), typeof(LeTai.TrueShadow.TrueShadow), typeof(DG.Tweening.DOTweenAnimation));
            // The status menu's own modal container also loads from this test's pages.
            Part(status, "StatusModal", typeof(ModalContainer)).GetComponent<ModalContainer>().AssetLoader = new PrefabLoader(pages);
            // The panel carries its own event system and input module and holds the StatusPages
            // container.
            var panel = Prefabs.Create("StatusPanel", typeof(RectTransform), typeof(StatusPanel), typeof(RawImage), typeof(MultiplayerEventSystem), typeof(InputSystemUIInputModule), typeof(KeyGuideParent));
            Pages(panel, "StatusPages");
            // The same panel prefab serves the single-player panel and both two-player panels.
            Set(status.GetComponent<StatusMenuPageView>(), "singleStatusPanelPrefab", Wire(panel).GetComponent<StatusPanel>(), "twoPlayerStatusPanel1PPrefab", panel.GetComponent<StatusPanel>(),
                "twoPlayerStatusPanel2PPrefab", panel.GetComponent<StatusPanel>());
            var top = Page("StatusTop", typeof(StatusTopMenuPageView), typeof(StatusTopMenuPresenter));
            List(top, typeof(Cursor));
            Set(top.GetComponent<StatusTopMenuPageView>(), "statusTopButtonPrefab", Wire(Prefabs.Create("StatusTopButton", typeof(RectTransform), typeof(UIButton), typeof(Image), typeof(TextMeshProUGUI), typeof(LocalizeString), typeof(StatusTopButton))).GetComponent<StatusTopButton>());
            var set = Page("AbilitySet", typeof(AbilitySetMenuPageView), typeof(AbilitySetMenuPresenter));
            List(set, typeof(Cursor));
            var slot = Prefabs.Create("AbilitySlot", typeof(RectTransform), typeof(UIButton), typeof(AbilityPanel), typeof(Image), typeof(TextMeshProUGUI), typeof(LocalizeString), typeof(AbilitySlotButton));
            // Each of the three colour fields gets a default ColorState.
            Set(slot.GetComponent<AbilitySlotButton>(), "frameColor", new AbilitySlotButton.ColorState(), "abilityNameTextColor", new AbilitySlotButton.ColorState(), "emptyAbilityNameTextColor", new AbilitySlotButton.ColorState());
            // One slot button is made for each of AbilitySlot.SlotLength slots.
            Set(set.GetComponent<AbilitySetMenuPageView>(), "slotNum", AbilitySlot.SlotLength, "abilitySlotButtonPrefab", Wire(slot).GetComponent<AbilitySlotButton>());
            var list = Page("AbilityList", typeof(AbilityListMenuPageView), typeof(AbilityListMenuPresenter), typeof(TextMeshProUGUI), typeof(LocalizeString));
            var grid = Part(list, "Grid", typeof(ScrollRect), typeof(GridLayoutGroup), typeof(GridScrollView));
            grid.GetComponent<ScrollRect>().content = Part(grid, "Content").GetComponent<RectTransform>();
            // The ability grid is given viewCount 4 by 2.
            Set(grid.GetComponent<GridScrollView>(), "viewCount", new Vector2Int(4, 2));
            var detail = Prefabs.Create("AbilityDetail", typeof(RectTransform), typeof(AbilityListButtonDetail), typeof(Image), typeof(TextMeshProUGUI));
            foreach (var name in new[] { "Selectable", "Deselectable", "Lock", "Close" })
            {
                Part(detail, name, typeof(AbilityPanel), typeof(Image));
            }
            Set(detail.GetComponent<AbilityListButtonDetail>(), "selectableAbilityPanel", detail.transform.Find("Selectable").GetComponent<AbilityPanel>(), "deselectableAbilityPanel", detail.transform.Find("Deselectable").GetComponent<AbilityPanel>(),
                "lockPanel", detail.transform.Find("Lock").gameObject, "closePanel", detail.transform.Find("Close").gameObject);
            Set(list.GetComponent<AbilityListMenuPageView>(), "buttonPrefab", Wire(Prefabs.Create("AbilityButton", typeof(RectTransform), typeof(UIButton), typeof(Image))).GetComponent<UIButton>(),
                "abilityListButtonDetailPrefab", Wire(detail).GetComponent<AbilityListButtonDetail>());
            // The status page, the top page, the slots, the list, the costume page and the ready
            // page are all wired here.
            foreach (var each in new[] { status, top, set, list, CostumePage(), Page("StatusReady", typeof(StatusReadyPageView), typeof(StatusReadyPresenter)) })
            {
                Wire(each);
            }
            // The status keys, each matching a Page or container name above.
            Set(Asset<StatusMenuKeyData>(), "statusPageContainerKey", "StatusPages", "statusModalContainerKey", "StatusModal", "statusViewKey", "Status", "statusTopViewKey", "StatusTop",
                "abilitySetViewKey", "AbilitySet", "abilityListViewKey", "AbilityList", "costumeViewKey", "Costume", "statusReadyViewKey", "StatusReady");
            // The given button types are both the data and the shown list, so with one type the
            // top page has one row.
            Set(Asset<StatusTopButtonsData>(), "statusTopButtonDataList", buttons.Select(type => Set(new StatusTopButtonData(), "type", type)).ToList(), "showStatusTopButtonTypeList", buttons.ToList());
            var preview = Prefabs.Create("EquipmentPreview", typeof(EquipmentPreview), typeof(AnimancerTransitionHolder));
            Part(preview, "Camera", typeof(Camera), typeof(LookAtCamera));
            // The equipment preview renders at 64 by 64 with a blank lights prefab.
            Set(Asset<EquipmentPreviewMasterData>(), "equipmentPreviewPrefab", Wire(preview).GetComponent<EquipmentPreview>(), "equipmentPreviewLightsPrefab", Prefabs.Create("PreviewLights"), "textureSize", new Vector2Int(64, 64));
        }

        // The costume page: its category panels (costume, then each accessory part, their names and icons in the map's data), a
        // tab of grid buttons per category and the name panel.
        private GameObject CostumePage()
        {
            var page = Page("Costume", typeof(EquipmentListPageView), typeof(EquipmentListPresenter));
            var button = Prefabs.Create("EquipmentButton", typeof(RectTransform), typeof(UIButton), typeof(Image), typeof(TextMeshProUGUI), typeof(LocalizeString), typeof(EquipmentPanel), typeof(EquipmentListButton));
            var tab = Prefabs.Create("EquipmentTab", typeof(RectTransform), typeof(EquipmentListTabView), typeof(TextMeshProUGUI));
            var grid = Part(tab, "Grid", typeof(ScrollRect), typeof(GridLayoutGroup), typeof(GridScrollView));
            grid.GetComponent<ScrollRect>().content = Part(grid, "Content").GetComponent<RectTransform>();
            Set(grid.GetComponent<GridScrollView>(), "viewCount", new Vector2Int(4, 2));
            // Each tab's grid makes its buttons from the equipment button prefab.
            Set(tab.GetComponent<EquipmentListTabView>(), "buttonPrefab", Wire(button).GetComponent<EquipmentListButton>());
            var category = Prefabs.Create("CategoryPanel", typeof(RectTransform), typeof(Image), typeof(TextMeshProUGUI), typeof(LocalizeString), typeof(EquipmentCategoryPanel));
            Part(page, "NamePanel", typeof(CanvasGroup), typeof(TextMeshProUGUI), typeof(LocalizeString), typeof(ScrollText), typeof(EquipmentNamePanel));
            Set(page.GetComponent<EquipmentListPageView>(), "tabViewPrefab", Wire(tab).GetComponent<EquipmentListTabView>(), "categoryPanelPrefab", Wire(category).GetComponent<EquipmentCategoryPanel>());
            var icon = new AssetReferenceSprite("Category");
            // Five accessory parts after the costume. Each part's name key is its enum name, for
            // example "Head", and all parts share one icon.
            var parts = new[] { AccessoryParts.Head, AccessoryParts.Face, AccessoryParts.Neck, AccessoryParts.Hand, AccessoryParts.Foot };
            Set(Asset<EquipmentCategoryPanelsData>(), "equipmentCostumePanelData", Set(new EquipmentCostumePanelData(), "nameEntryKey", "Costume", "iconReferenceSprite", icon),
                "equipmentAccessoryPanelDataList", parts.Select(part => Set(new EquipmentAccessoryPanelData(), "accessoryParts", part, "nameEntryKey", part.ToString(), "iconReferenceSprite", icon)).ToList());
            return page;
        }

        // The pad joins the map; its player's Status opens the menu, whose Ability button opens the slots; the first slot's list.
        private void OpenTheFirstAbilitySlotsList(DiContainer project)
        {
            // Join, then wait for the save that joining starts to finish before pressing more.
            Press(Pad.buttonSouth);
            Frames(10);
            Wiring.RunUntil(() => !project.Resolve<ISaveLoadEventSetter>().Busying);
            // North is the player's Status. The first south presses the top page's only row,
            // Ability, and the second presses the first slot, which opens its ability list.
            Press(Pad.buttonNorth);
            Frames(5);
            Press(Pad.buttonSouth);
            Frames(5);
            Press(Pad.buttonSouth);
            Frames(5);
        }

        // The pad's map player opens the status menu with its Status press, goes to his first ability slot's list and buys
        // the shop's ability there with coins: Yes on the unlock dialog shows the reveal page, then the coins are paid, the item
        // is owned and saved; its Submit then sets it in the slot.
        [Fact]
        public void TheStatusMenuBuysAShopAbilityWithCoinsAndSetsItInTheChosenSlot()
        {
            // Both abilities share an ability type and differ only in their HP parameter text.
            AbilityItemData Ability(ItemID id, string parameters) => new AbilityItemData(id, new AbilityItemExcelRow { id = id.ToString(), abilityType = "PrinceOfSteel", parameters = parameters });
            var owned = Ability(ItemID.Ability_LifeUp_01, "HP:1");
            var sold = Ability(ItemID.Ability_LifeUp_02, "HP:2");
            var (project, map) = MapShop(owned, sold, "abilityItems", new[] { owned, sold }, ItemType.Ability);
            StatusPages(StatusTopButtonType.Ability);

            OpenTheFirstAbilitySlotsList(project);
            // The sold ability, right of the owned one, asks to be bought; Yes, left of No, buys it.
            Press(Pad.dpad.right);
            Press(Pad.buttonSouth);
            Frames(5);
            // Left moves from No to Yes, and south confirms.
            Press(Pad.dpad.left);
            Press(Pad.buttonSouth);
            Wiring.RunUntil(() => Object.FindObjectOfType<TreasureResultPageView>() != null);
            Wiring.RunUntil(() => Object.FindObjectOfType<TreasureResultPageView>() == null);

            Assert.Equal(70, map.Resolve<SushiCoinHolder>().Count.Value);
            Assert.True(map.Resolve<IItemConditionRepository>().HasItem(sold.ID));
            // The price of 30 is added to the total coins used.
            Assert.Equal(30, map.Resolve<ISaveDataHolder>().GameSave.TotalNumberOfCoinsUsed);
            Assert.True(map.Resolve<ISaveDataHolder>().GameSave.ItemAcquisitionDictionary.Dictionary[sold.ID].IsObtained);

            // Owned now, its Submit sets it in the first slot, which gives its power.
            Press(Pad.buttonSouth);
            var slot = map.Resolve<IPlayerAbilitySlotList>().GetAbilitySlot(0);
            Assert.Equal(sold.ID, slot.Slots[0].ID);
            // The slot's HP parameter comes from the sold ability's "HP:2".
            Assert.Equal(2, slot.GetPlayerAbilityParameters().Hp);
        }

        // An ability sold only in world 2's shop and placed in world 1's second stage is locked; selected in the slot's list,
        // it tells where it is placed.
        [Fact]
        public void TheStatusMenuTellsWhereALockedShopAbilityIsPlacedWhenItIsSelected()
        {
            AbilityItemData Ability(ItemID id) => new AbilityItemData(id, new AbilityItemExcelRow { id = id.ToString(), abilityType = "PrinceOfSteel", parameters = "HP:1" });
            var owned = Ability(ItemID.Ability_LifeUp_01);
            var placed = Ability(ItemID.Ability_LifeUp_02);
            var placement = new ItemPlacementData(placed.ID);
            // SetPlacement(1, 2) gives world 1, stage 2.
            placement.SetPlacement(1, 2);
            var (project, _) = MapCollection(() =>
            {
                Set(Asset<ItemListData>(), "items", new ItemData[] { owned, placed }, "abilityItems", new[] { owned, placed });
                // The shop unlocks this ability in world 2, while the map is world 1, so here it
                // stays locked.
                Set(Asset<ShopItemListData>(), "shopItems", new[] { new ShopItemUnlockData(placed.ID, 2) });
                Set(Asset<ItemPlacementListData>(), "placementDatas", new[] { placement });
                Set(Asset<ItemConditionSettings>(), "defaultObtainedItems", new[] { owned.ID });
            });
            StatusPages(StatusTopButtonType.Ability);

            OpenTheFirstAbilitySlotsList(project);
            // Right selects the locked ability, and the two frames let its description update.
            Press(Pad.dpad.right);
            Frames(2);

            // The description key is read by reflection from the list view's own LocalizeString.
            var description = (LocalizedString)typeof(LocalizeString).GetField("stringReference", Fields).GetValue(Object.FindObjectOfType<AbilityListMenuPageView>().GetComponent<LocalizeString>());
            Assert.Equal("Ability_GetStage_Description", description.TableEntryReference.Key);
        }

        // With two map players: the first opens the status menu and, on its costume page, puts on his costume, then on the head
        // tab his hat, which takes the costume off; both players then leave for the ready page, which closes the menu and saves.
        [Fact]
        public void TwoMapPlayersStatusMenuPutsOnACostumeThenAHatInsteadAndClosesAndSavesWhenBothAreReady()
        {
            var costume = new EquipmentCostumeItemData(ItemID.Costume_Ninja, 1);
            // The hat's Excel row puts it on the Head part.
            var hat = new EquipmentAccessoryItemData(ItemID.Accessory_KnitHat_Green, new EquipmentItemExcelRow { parts = "Head" });
            var (project, map) = MapCollection(() =>
            {
                Set(Asset<ItemListData>(), "items", new ItemData[] { costume, hat }, "equipmentItems", new EquipmentItemData[] { costume, hat });
                Set(Asset<ItemConditionSettings>(), "defaultObtainedItems", new[] { costume.ID, hat.ID });
                // The second player's default model and the costume's models (the same prefab here); the hat's prefab by its address.
                var model = Asset<PlayerModelPrefabListData>().DefaultModels[0];
                // Two default models and two ninja costume models, all the same reference.
                Set(Asset<PlayerModelPrefabListData>(), "defaultModels", new[] { model, model }, "costumeNinjaModels", new[] { model, model });
                // The hat's prefab is addressed by the name of a prefab made here.
                Set(Asset<EquipmentAccessoryPrefabListData>(), "prefabDatas", new[] { new EquipmentAccessoryPrefabData(hat.ID, new[] { new AssetReferenceGameObject(Prefabs.Create("Hat").name) }) });
            });
            StatusPages(StatusTopButtonType.Costume);
            // The first pad is kept in a local before the second gamepad is added, and all presses
            // go through these locals.
            var pad = Pad;
            var other = InputSystem.AddDevice<Gamepad>();

            // Both pads join the map; the first one's Status opens the menu, whose Costume button opens the costume page.
            Press(pad.buttonSouth);
            Frames(10);
            // The second pad joins, so both map players are present before the menu opens.
            Press(other.buttonSouth);
            Frames(10);
            Wiring.RunUntil(() => !project.Resolve<ISaveLoadEventSetter>().Busying);
            Press(pad.buttonNorth);
            Frames(5);
            // The top page's only row is Costume, which opens the costume page.
            Press(pad.buttonSouth);
            Frames(5);
            // Slot 0 is the first player's equipment.
            var slot = map.Resolve<IPlayerEquipmentSlotList>().GetEquipmentSlot(0);
            // South on the first costume button puts the costume on.
            Press(pad.buttonSouth);
            Assert.Same(costume, slot.Costume);
            // The right shoulder goes to the head tab; the hat goes on and the costume off.
            Press(pad.rightShoulder);
            Press(pad.buttonSouth);
            Assert.Same(hat, slot.GetAccessory(AccessoryParts.Head));
            Assert.Null(slot.Costume);

            // Half a second on, Cancel goes back to the top page, Cancel again to the ready page; once the other one is ready too,
            // the menu closes and saves.
            Frames(30);
            Press(pad.buttonEast);
            Frames(5);
            Press(pad.buttonEast);
            Frames(5);
            // The menu stays open while only the first player is ready.
            Assert.NotNull(Object.FindObjectOfType<StatusMenuPageView>());
            Press(other.buttonEast);
            Wiring.RunUntil(() => Object.FindObjectOfType<StatusMenuPageView>() == null);
            // After the menu closes, the test waits for its save to finish before reading the
            // saved slot.
            Wiring.RunUntil(() => !project.Resolve<ISaveLoadEventSetter>().Busying);
            var saved = map.Resolve<ISaveDataHolder>().GameSave.EquipmentSlot;
            Assert.Equal(hat.ID, saved.Accessories[AccessoryParts.Head]);
            // The saved costume is None because the hat took it off.
            Assert.Equal(ItemID.None, saved.CostumeItem);
        }
    }
}
