/*
 * Builds a page of rebind buttons, one for each action in the view's KeyRebindData that is not
 * hidden for the type of the first paired device, and lets the player change those bindings.
 * Initialize creates and wires the buttons, and Update then polls the UI map's Navigate,
 * RestoreDefault, Cancel and Delete actions every frame. A private State value, shared by Update,
 * OnSubmit, OnCancel and the rebind callbacks, keeps these handlers from overlapping. Button
 * actions go through an interactive rebind, while vector actions step through a list of stick
 * bindings with left and right input. After each change VerifyUiActions checks that Navigate,
 * Submit and Cancel still have a bound path, and leaving the page with Cancel saves the bindings
 * through KeyRebindStorage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gardador.SBW.Sound;
using TMPro;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Pool;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using UniRx;
using Zenject;
using Unit = UniRx.Unit;

namespace Gardador.SBW
{
    public class KeyRebindPresenter : BasePagePresenter
    {
        /// <summary>
        /// Supplies the scroll view, cursor, button prefab, rebind data, dialog keys and additional
        /// key guides used throughout the page.
        /// </summary>
        [SerializeField] KeyRebindView pageView;

        [Inject] IOptionModel optionModel;

        /// <summary>
        /// Filled by SetupKeyRebindButtons in the same order as the filtered actions, so an index
        /// here matches both the scroll view index and selectedIndex.
        /// </summary>
        List<KeyRebindButton> buttons;

        (InputAction, List<int>)[] uiActionsToVerify;

        PageContainer mainPageContainer;
        PageContainer optionPageContainer;
        ModalContainer mainModalContainer;

        InputAction navigateAction;
        InputAction restoreDefaultAction;
        InputAction deleteAction;
        InputAction cancelAction;

        /// <summary>
        /// Starts as Normal, the enum's first value. It becomes RebindingKey while an interactive
        /// rebind waits for input and RebindingStick while a stick binding is being chosen.
        /// </summary>
        State state;

        /// <summary>
        /// Holds the sign of the thresholded Navigate axis from the previous frame, so OnAxis can
        /// act once per push rather than on every frame the stick is held.
        /// </summary>
        int2 prevNavigation;
        /// <summary>
        /// Stays -1 until Initialize selects the first button. Every reader checks it against
        /// buttons.Count before indexing.
        /// </summary>
        int selectedIndex = -1;

        void Awake()
        {
            // Registers this presenter for the page view's lifecycle events with priority 0.
            // OnDestroy removes the same registration.
            pageView.AddLifecycleEvent(this, 0);
        }

        void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }

        /// <summary>
        /// Does all of its setup in one pass and finishes at once through yield break. It needs
        /// optionModel to be injected and its containers to be findable by key.
        /// </summary>
        public override IEnumerator Initialize()
        {
            mainPageContainer = PageContainer.Find(optionModel.MainPageContainerKey);
            optionPageContainer = PageContainer.Find(optionModel.OptionKeyData.OptionPageContainerKey);
            mainModalContainer = ModalContainer.Find(optionModel.MainModalContainerKey);

            // Hands the option model's multiplayer event system to the scroll view, which is the
            // same system TryRestoreSelection later uses to select buttons.
            pageView.ScrollView.SetMultiplayerEventSystem(optionModel.MultiplayerEventSystem);

            var uiMap = optionModel.PlayerInput.actions.FindActionMap("UI");
            navigateAction = uiMap.FindAction("Navigate");
            restoreDefaultAction = uiMap.FindAction("RestoreDefault");
            deleteAction = uiMap.FindAction("Delete");
            cancelAction = uiMap.FindAction("Cancel");

            // Pairs each guarded UI action with the binding indexes that this page can change, and
            // SetupKeyRebindButtons fills those lists. VerifyUiActions fails an entry whose list
            // is empty, so every entry needs at least one recorded index.
            uiActionsToVerify = new[]
            {
                (navigateAction, new List<int>()),
                (uiMap.FindAction("Submit"), new List<int>()),
                (cancelAction, new List<int>()),
            };

            // Falls back to null when no device is paired. Null is not a Keyboard, so the gamepad
            // set of hidden actions is used.
            var device = optionModel.PlayerInput.devices.Count > 0 ? optionModel.PlayerInput.devices[0] : null;
            // hide is a flag, and an action is kept when it shares no bit with it. For example, an
            // action hidden only for Keyboard is kept when the first device is a gamepad.
            var hide = device is Keyboard ? KeyRebindData.HideFor.Keyboard : KeyRebindData.HideFor.Gamepad;

            // The pooled list lives only inside this block. The buttons keep copies of the names
            // they need, not the list itself.
            using (ListPool<KeyRebindData.ActionData>.Get(out var actions))
            {
                foreach (var map in pageView.KeyRebindData.maps)
                {
                    var mapName = map.mapName;
                    for (int i = 0; i < map.actions.Length; i++)
                    {
                        var action = map.actions[i];
                        if ((action.hideFor & hide) == 0)
                        {
                            action.mapName = mapName;
                            // Only a map's first action carries the map title, so the heading
                            // appears once above that map's entries. If that first action is
                            // filtered out, no entry of the map shows the heading.
                            action.mapTitle = i == 0 ? map.titleKey : null;
                            actions.Add(action);
                        }
                    }
                }

                // Creates one scroll view button for each kept action, and their order matches the
                // actions list.
                var createdButtons = pageView.ScrollView.CreateButtons(
                    pageView.KeyRebindButtonPrefab.UIButton,
                    actions.Count
                );

                buttons = new List<KeyRebindButton>(createdButtons.Count);

                SetupKeyRebindButtons(
                    optionModel.PlayerInput,
                    device,
                    actions,
                    createdButtons
                );

                // Assumes at least one action survived the filter, because it indexes
                // createdButtons[0] to place the cursor.
                pageView.ScrollView.SelectButton(0);
                pageView.Cursor.SetPosition(createdButtons[0].Transform);
                selectedIndex = 0;
            }

            yield break;
        }

        /// <summary>
        /// Runs as the dialogs' OnCloseComplete to give focus back to the last selected button. It
        /// falls back to button 0 when selectedIndex is out of range.
        /// </summary>
        void TryRestoreSelection()
        {
            var selectIndex = 0;
            if (0 <= selectedIndex && selectedIndex < buttons.Count)
            {
                selectIndex = selectedIndex;
            }

            var button = buttons[selectIndex];
            optionModel.MultiplayerEventSystem.SetSelectedGameObject(button.UIButton.gameObject);
        }

        /// <summary>
        /// Asks for confirmation before anything changes, and RestoreToDefault runs only when the
        /// player picks Yes.
        /// </summary>
        void RestoreToDefaultPopup()
        {
            mainModalContainer.Push(pageView.YesNoDialogUIKeyData.YesNoDialogViewKey, true, modal =>
            {
                var model = new YesNoDialogModel
                {
                    MessageEntryKey = "Option_Controller_Restore_Default_Dialog",
                    MultiplayerEventSystem = optionModel.MultiplayerEventSystem,
                    OnYes = RestoreToDefault,
                    OnCloseComplete = TryRestoreSelection,
                };
                model.SetInputActionMapSwitcher(optionModel.InputActionMapSwitcher);

                modal.GetComponent<YesNoDialogPresenter>().SetModel(model);
            });
        }

        void RestoreToDefault()
        {
            // Resets every binding, then refreshes the extra key guides and all button labels so
            // they show the restored paths.
            KeyRebindStorage.RestoreDefault(optionModel.PlayerInput);
            RefreshAdditionalKeyGuides();
            RefreshAllButtons();
        }

        void Update()
        {
            // Ignores all page input while either the main or the option page container is in a
            // transition.
            if (!IsEnableInput()) return;

            // Read every frame, even with no button selected. OnAxis does its own edge detection
            // on this value.
            var currentAxis = navigateAction.ReadValue<Vector2>();

            if (0 <= selectedIndex && selectedIndex < buttons.Count)
            {
                OnAxis(buttons[selectedIndex], currentAxis);
            }

            // Returns right after opening the dialog, so the same frame cannot also act on Cancel
            // or Delete.
            if (restoreDefaultAction.WasPressedThisFrame() && state == State.Normal)
            {
                RestoreToDefaultPopup();
                return;
            }

            // During a key rebind, Cancel is ignored here (the rebind takes the press); during a
            // stick choice, it only drops the pending choice; otherwise it leaves the page and
            // saves the bindings.
            if (cancelAction.WasPressedThisFrame() && state != State.RebindingKey)
            {
                var isCanceldRebind = false;
                if (0 <= selectedIndex && selectedIndex < buttons.Count &&
                    OnCancel(buttons[selectedIndex]))
                {
                    isCanceldRebind = true;
                }

                // ボタン変更目的でないときのみポップする
                if (!isCanceldRebind)
                {
                    // Pops the option page and then saves the current bindings. Any pending stick
                    // choice was already handled by OnCancel.
                    SE.CancelA();
                    optionPageContainer.Pop(true);
                    KeyRebindStorage.Save(optionModel.PlayerInput);
                }
            }
            else if (deleteAction.WasPressedThisFrame() &&
                state == State.Normal &&
                0 <= selectedIndex && selectedIndex < buttons.Count)
            {
                // Indexes devices[0] without checking the count, so a device is assumed to be
                // paired here.
                var isKeyboard = optionModel.PlayerInput.devices[0] is Keyboard;

                var button = buttons[selectedIndex];
                int overrideIndex;
                // A ButtonNormal button clears its keyboard or gamepad binding, depending on the
                // device. Because the page state is Normal here, any other button is a
                // VectorNormal one, and its stick binding is cleared instead.
                if (button.state == KeyRebindButton.State.ButtonNormal)
                {
                    overrideIndex = isKeyboard ? button.KeyboardBindingIndex : button.GamepadBindingIndex;
                }
                else
                {
                    overrideIndex = button.StickBindingIndex;
                }


                // InputBinding is a struct, so the overrides are set on a copy and written back
                // with ChangeBinding(...).To.
                var binding = button.Action.bindings[overrideIndex];
                binding.overridePath = "";
                binding.overrideInteractions = default;
                binding.overrideProcessors = default;
                button.Action.ChangeBinding(overrideIndex).To(binding);

                // If the deletion left Navigate, Submit or Cancel without a path, every override
                // of those three actions is dropped and the player is told, before the labels are
                // refreshed.
                if (!VerifyUiActions())
                {
                    RevertUiActions();
                    ShowRevertUiPopup();
                    return;
                }

                RefreshAllButtons();
            }
        }

        /// <summary>
        /// An entry passes when at least one of its recorded binding indexes has a non-empty
        /// effective path, and the method returns false at the first entry that fails. For example,
        /// if Navigate's only recorded index was just cleared, the result is false.
        /// </summary>
        bool VerifyUiActions()
        {
            for (int i = 0; i < uiActionsToVerify.Length; i++)
            {
                var allBrankForAction = false;
                var (action, bindingIndexes) = uiActionsToVerify[i];
                for (int j = 0; j < bindingIndexes.Count; j++)
                {
                    var binding = action.bindings[bindingIndexes[j]];
                    if (binding.effectivePath != "")
                    {
                        allBrankForAction = true;
                    }
                }

                if (!allBrankForAction)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Shows an OK-only notice that the navigation bindings were restored, then focus returns
        /// to the page through TryRestoreSelection.
        /// </summary>
        void ShowRevertUiPopup()
        {
            mainModalContainer.Push(pageView.YesNoDialogUIKeyData.YesNoDialogViewKey, true, modal =>
            {
                var model = new YesNoDialogModel
                {
                    MessageEntryKey = "Option_Controller_Restore_Navigation_Dialog",
                    MultiplayerEventSystem = optionModel.MultiplayerEventSystem,
                    DisplayOkOnly = true,
                    DefaultSelectIndex = 0,
                    OnCloseComplete = TryRestoreSelection,
                };
                model.SetInputActionMapSwitcher(optionModel.InputActionMapSwitcher);

                modal.GetComponent<YesNoDialogPresenter>().SetModel(model);
            });
        }

        void RevertUiActions()
        {
            // Removes all overrides of the guarded UI actions, not just the one binding that
            // changed. Other actions keep their overrides.
            foreach (var (action, _) in uiActionsToVerify)
            {
                action.RemoveAllBindingOverrides();
            }

            RefreshAdditionalKeyGuides();
            RefreshAllButtons();
        }

        bool IsEnableInput()
        {
            // Used by Update and by the select and deselect filters, so neither input nor cursor
            // sounds run while pages animate.
            return !(mainPageContainer.IsInTransition || optionPageContainer.IsInTransition);
        }

        /// <summary>
        /// The buttons parameter shadows the field. The field is reached through this.buttons and
        /// grows by one entry per action.
        /// </summary>
        void SetupKeyRebindButtons(PlayerInput playerInput, InputDevice device,
            List<KeyRebindData.ActionData> actions, IReadOnlyList<IUIButtonSetter> buttons)
        {
            var deviceName = InputGuideFormatter.GetDeviceName(device);
            var isKeyboard = device is Keyboard;

            for (int i = 0; i < actions.Count; i++)
            {
                // Copies the loop counter, because the lambdas below capture it and the for
                // variable is shared across iterations.
                var index = i;

                var actionData = actions[i];
                // Looks the live action up by map and action name, and the result backs both
                // rebinding and label refresh.
                var action = playerInput.actions.FindActionMap(actionData.mapName).FindAction(actionData.actionName);

                var button = buttons[i].Transform.GetComponent<KeyRebindButton>();
                this.buttons.Add(button);

                button.Action = action;
                button.PlayerInput = playerInput;
                button.ActionName = actionData.actionName;
                button.MapName = actionData.mapName;

                if (!string.IsNullOrWhiteSpace(actionData.nameKey))
                {
                    button.LocalizeString.SetEntry(actionData.nameKey);
                }
                else
                {
                    button.LocalizeString.gameObject.SetActive(false);
                }

                // Automatic navigation lets the event system move focus between buttons. OnSubmit
                // switches it to None while a stick binding is being chosen.
                button.UIButton.navigation = new Navigation {mode = Navigation.Mode.Automatic};

                if (!string.IsNullOrWhiteSpace(actionData.mapTitle))
                {
                    button.TitleLabel.SetEntry(actionData.mapTitle);
                    var rect = button.transform as RectTransform;
                    // A button that shows a map title is resized to HeightWIthTitle so the heading
                    // fits above its label.
                    rect.sizeDelta = new Vector2(rect.sizeDelta.x, button.HeightWIthTitle);
                }
                else
                {
                    button.TitleLabel.gameObject.SetActive(false);
                }

                // GetBindingIndex returns -1 when no binding matches the configured path, and the
                // vector scan below treats a negative gamepad index as "check every binding".
                button.GamepadBindingIndex = action.GetBindingIndex(group: null, actionData.gamepadBindingPath);
                button.KeyboardBindingIndex = action.GetBindingIndex(group: null, actionData.keyboardBindingPath);
                var bindingIndex = isKeyboard ? button.KeyboardBindingIndex : button.GamepadBindingIndex;
                button.KeyGuide.SetPureString(actionData.mapName, actionData.actionName, bindingIndex);

                // When this action is one of the guarded UI actions, the binding index shown for
                // the current device is recorded for VerifyUiActions.
                for (int j = 0; j < uiActionsToVerify.Length; j++)
                {
                    var (targetAction, bindingIndexes) = uiActionsToVerify[j];
                    if (targetAction == action)
                    {
                        bindingIndexes.Add(bindingIndex);
                    }
                }

                // OnSelect, OnDeselectは自作関数の実行が終わってからイベント通知している
                button.UIButton.OnSelectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => IsEnableInput())
                    .Subscribe(_ =>
                    {
                        // Moves the cursor to the selected button, scrolls the list to it and
                        // remembers it for Update and TryRestoreSelection.
                        pageView.Cursor.SetPosition(button.transform);

                        pageView.ScrollView.SetSelectIndex(index);
                        pageView.ScrollView.Scroll(index);
                        selectedIndex = index;
                    });

                button.UIButton.OnDeselectCallback
                    .TakeUntilDestroy(this)
                    .Where(_ => IsEnableInput())
                    .Subscribe(_ => { SE.CursorB(); });

                // Submit is not filtered by IsEnableInput, unlike the select and deselect streams.
                button.UIButton.OnSubmitCallback
                    .TakeUntilDestroy(this)
                    .Subscribe(_ => { OnSubmit(button); });

                button.BindingType = actionData.bindingType;
                if (actionData.bindingType == KeyRebindData.BindingType.Button)
                {
                    // Button-type entries show the key guide and hide the stick binding group.
                    button.BindingGroup.SetActive(false);
                    button.KeyGuide.gameObject.SetActive(true);
                    button.state = KeyRebindButton.State.ButtonNormal;
                }
                else if (actionData.bindingType == KeyRebindData.BindingType.Vector)
                {
                    button.state = KeyRebindButton.State.VectorNormal;
                    button.KeyGuide.gameObject.SetActive(false);
                    button.BindingGroup.SetActive(true);

                    button.BindingLeftArrow.SetActive(false);
                    button.BindingRightArrow.SetActive(false);

                    // Searches the gamepad binding, or every binding when the gamepad index is -1,
                    // for an effective path that appears in the stick list. On a match it records
                    // which binding is overridden and its position in the list, and a later match
                    // overwrites an earlier one.
                    var stickBindings = pageView.KeyRebindData.gamepadVectorBindings;
                    for (int bi = 0; bi < action.bindings.Count; bi++)
                    {
                        if (button.GamepadBindingIndex < 0 || button.GamepadBindingIndex == bi)
                        {
                            var binding = action.bindings[bi];
                            var effectivePath = binding.effectivePath;

                            for (int j = 0; j < stickBindings.Length; j++)
                            {
                                var vectorBinding = stickBindings[j];
                                if (effectivePath == vectorBinding.path)
                                {
                                    button.StickBindingIndex = bi;
                                    button.StickOverrideIndex = j;
                                    button.BindingIcon.text =
                                        ConstructVectorBindingText(deviceName, vectorBinding.bindingName);
                                }
                            }
                        }
                    }
                }
            }
        }

        void RefreshAdditionalKeyGuides()
        {
            foreach (var keyGuide in pageView.AdditionalKeyGuide)
            {
                keyGuide.RefreshString();
            }
        }

        void RefreshAllButtons()
        {
            // Like the Delete handler, this assumes a paired device at index 0.
            var device = optionModel.PlayerInput.devices[0];
            var deviceName = InputGuideFormatter.GetDeviceName(device);
            var isKeyboard = device is Keyboard;

            for (int i = 0; i < buttons.Count; i++)
            {
                var button = buttons[i];
                var bindingIndex = isKeyboard ? button.KeyboardBindingIndex : button.GamepadBindingIndex;
                if (button.BindingType == KeyRebindData.BindingType.Button)
                {
                    button.KeyGuide.SetPureString(button.MapName, button.ActionName, bindingIndex);
                }
                else if (button.BindingType == KeyRebindData.BindingType.Vector)
                {
                    var stickBindings = pageView.KeyRebindData.gamepadVectorBindings;
                    // Reads the stick binding's current effective path again and finds its
                    // position in the list. When no entry matches, StickOverrideIndex and the icon
                    // keep their old values.
                    var binding = button.Action.bindings[button.StickBindingIndex];
                    var effectivePath = binding.effectivePath;

                    for (int j = 0; j < stickBindings.Length; j++)
                    {
                        var vectorBinding = stickBindings[j];
                        if (effectivePath == vectorBinding.path)
                        {
                            button.StickOverrideIndex = j;
                            button.BindingIcon.text = ConstructVectorBindingText(deviceName, vectorBinding.bindingName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The button's own state chooses the step. ButtonNormal starts an interactive rebind,
        /// VectorNormal opens a stick choice, and VectorRebinding commits that choice.
        /// </summary>
        void OnSubmit(KeyRebindButton button)
        {
            if (button.state == KeyRebindButton.State.ButtonNormal)
            {
                OnSubmitButton(button);
            }
            else if (button.state == KeyRebindButton.State.VectorNormal)
            {
                // While choosing, automatic navigation is turned off so left and right reach
                // OnAxis instead of moving focus. The arrows hide at the ends: with 4 entries and
                // index 0, only the right arrow shows.
                var maxIndex = pageView.KeyRebindData.gamepadVectorBindings.Length - 1;
                button.UIButton.navigation = new Navigation {mode = Navigation.Mode.None};
                button.state = KeyRebindButton.State.VectorRebinding;
                button.BindingLeftArrow.SetActive(button.StickOverrideIndex != 0);
                button.BindingRightArrow.SetActive(button.StickOverrideIndex != maxIndex);
                // The choice starts from the committed index and is kept apart from it until it is
                // confirmed or cancelled.
                button.TemporaryStickOverrideIndex = button.StickOverrideIndex;
                SE.DecidedB();

                state = State.RebindingStick;
            }
            else if (button.state == KeyRebindButton.State.VectorRebinding)
            {
                // A null temporary index commits as 0.
                button.StickOverrideIndex = button.TemporaryStickOverrideIndex ?? default;
                button.TemporaryStickOverrideIndex = default;
                button.state = KeyRebindButton.State.VectorNormal;

                // temporaryOverrideIndexは次回入力でクリアされるので、そうならないように値をコピーしておく
                var vectorBinding = pageView.KeyRebindData.gamepadVectorBindings[button.StickOverrideIndex];
                var binding = button.Action.bindings[button.StickBindingIndex];
                // Writes the chosen stick path as the override on the stick binding and returns
                // the page to its normal state.
                binding.overridePath = vectorBinding.path;
                button.Action.ChangeBinding(button.StickBindingIndex).To(binding);
                button.UIButton.navigation = new Navigation {mode = Navigation.Mode.Automatic};
                button.BindingLeftArrow.SetActive(false);
                button.BindingRightArrow.SetActive(false);

                SE.DecidedB();

                state = State.Normal;

                // The new stick path may remove Navigate's last bound path, so the UI actions are
                // checked again.
                if (!VerifyUiActions())
                {
                    RevertUiActions();
                    ShowRevertUiPopup();
                }
            }
        }

        /// <returns>ボタン変更のキャンセルの場合にtrue</returns>
        bool OnCancel(KeyRebindButton button)
        {
            // Only an open stick choice is cancelled here. The pending index is dropped, the icon
            // goes back to the committed StickOverrideIndex and the binding itself is not touched.
            if (button.state == KeyRebindButton.State.VectorRebinding)
            {
                SE.CancelA();

                button.TemporaryStickOverrideIndex = default;

                button.state = KeyRebindButton.State.VectorNormal;

                var vectorBinding = pageView.KeyRebindData.gamepadVectorBindings[button.StickOverrideIndex];
                var device = optionModel.PlayerInput.devices.Count > 0 ? optionModel.PlayerInput.devices[0] : null;
                var deviceName = InputGuideFormatter.GetDeviceName(device);
                button.BindingIcon.text = ConstructVectorBindingText(deviceName, vectorBinding.bindingName);
                button.UIButton.navigation = new Navigation {mode = Navigation.Mode.Automatic};
                button.BindingLeftArrow.SetActive(false);
                button.BindingRightArrow.SetActive(false);

                state = State.Normal;
                return true;
            }

            // Returning false tells Update to treat Cancel as leaving the page.
            return false;
        }

        void OnSubmitButton(KeyRebindButton button)
        {
            button.KeyGuide.gameObject.SetActive(false);
            // The Input System refuses to rebind an enabled action, so the action is disabled here
            // and enabled again in both completion callbacks.
            button.Action.Disable();
            var device = button.PlayerInput.devices.Count > 0 ? button.PlayerInput.devices[0] : null;
            // Rebinds the keyboard or gamepad binding to match the button's first paired device.
            var bindingIndex = device is Keyboard ? button.KeyboardBindingIndex : button.GamepadBindingIndex;
            var bind = button.Action.PerformInteractiveRebinding(bindingIndex);

            bind.OnPotentialMatch(operation =>
            {
                var length = operation.candidates.Count;
                // RemoveCandidateは要素をswapBackで移動するすらしく、後ろから消さないと候補が消しきれない
                for (int i = length - 1; i >= 0; i--)
                {
                    var candidate = operation.candidates[i];
                    // Drops every candidate from a device other than the button's first paired
                    // device, so input from another device cannot take the binding.
                    if (candidate.device != device)
                    {
                        operation.RemoveCandidate(candidate);
                    }
                }

                // Completes as soon as a matching candidate remains. Otherwise the operation keeps
                // waiting.
                if (operation.candidates.Count > 0)
                {
                    operation.Complete();
                }
            });

            // Re-enables the action and refreshes this button's guide and the additional guides.
            // It then disposes the operation, returns to Normal and checks the guarded UI actions.
            bind.OnComplete(operation =>
            {
                operation.action.Enable();

                button.KeyGuide.SetPureString(button.MapName, button.ActionName, -1);
                button.KeyGuide.gameObject.SetActive(true);
                RefreshAdditionalKeyGuides();

                SE.DecidedB();
                bind.Dispose();
                state = State.Normal;

                if (!VerifyUiActions())
                {
                    RevertUiActions();
                    ShowRevertUiPopup();
                }
            });
            // Cancelling leaves the binding unchanged, so no UI check is needed, but the guide,
            // the action and the page state are restored.
            bind.OnCancel(operation =>
            {
                operation.action.Enable();

                button.KeyGuide.gameObject.SetActive(true);
                RefreshAdditionalKeyGuides();

                SE.CancelA();
                bind.Dispose();
                state = State.Normal;
            });

            // The state is set before Start so that the restore-default, cancel and delete
            // handlers in Update are blocked while a key is being awaited.
            state = State.RebindingKey;
            bind.Start();

            SE.DecidedB();
        }

        /// <summary>
        /// Each axis component below 0.3 in magnitude becomes zero, and the rest becomes -1 or 1. A
        /// component equal to last frame's counts as zero, so holding x at 0.8 moves one step on
        /// the first frame and none after that.
        /// </summary>
        void OnAxis(KeyRebindButton button, Vector2 axis)
        {
            float2 v = axis;
            v = math.select(float2.zero, v, math.abs(v) > 0.3f);

            var currentNavigation = math.int2((int2) math.sign(v));
            var current = math.select(currentNavigation, int2.zero, currentNavigation == prevNavigation);
            prevNavigation = currentNavigation;

            if (button.state == KeyRebindButton.State.VectorRebinding)
            {
                // prevNavigation has already been updated above, so returning on an exactly zero x
                // still keeps the edge detection current.
                if (axis.x == 0) return;

                var device = optionModel.PlayerInput.devices.Count > 0 ? optionModel.PlayerInput.devices[0] : null;
                var stickBindings = pageView.KeyRebindData.gamepadVectorBindings;
                // Clamps to the list's ends. For example, temporary index 2 plus 1 in a 3-entry
                // list stays 2, so no sound plays and nothing is redrawn.
                var nextIndex = Mathf.Clamp((button.TemporaryStickOverrideIndex ?? default) + current.x, 0,
                    stickBindings.Length - 1);
                if (button.TemporaryStickOverrideIndex != nextIndex)
                {
                    SE.CursorB();
                    button.TemporaryStickOverrideIndex = nextIndex;
                    var stickBinding = stickBindings[nextIndex];
                    var deviceName = InputGuideFormatter.GetDeviceName(device);
                    button.BindingIcon.text = ConstructVectorBindingText(deviceName, stickBinding.bindingName);
                    button.BindingLeftArrow.SetActive(nextIndex != 0);
                    button.BindingRightArrow.SetActive(nextIndex != stickBindings.Length - 1);
                }
            }
        }

        /// <summary>
        /// Returns "N/A" for a blank binding name. Otherwise it builds a TextMeshPro sprite tag
        /// from the device and binding names, so "Pad" and "Left" give &lt;sprite
        /// name="Pad-Left"&gt;.
        /// </summary>
        static string ConstructVectorBindingText(string deviceName, string bindingName)
        {
            if (string.IsNullOrWhiteSpace(bindingName))
            {
                return "N/A";
            }

            var iconName = $"{deviceName}-{bindingName}";
            var constructText = $"<sprite name=\"{iconName}\">";
            return constructText;
        }

        /// <summary>
        /// Page-wide input mode, kept separate from each button's own state.
        /// </summary>
        enum State
        {
            Normal,
            RebindingKey,
            RebindingStick
        }
    }
}
