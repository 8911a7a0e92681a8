/*
 * Dialog modal that lays its buttons out in a horizontal scroll view. CreateButton instantiates
 * each button through the DI container under the scroll content and returns its index. Initialize
 * must run after every CreateButton call. It passes the button list to the scroll view and
 * subscribes each button to the selected index, so frame and colour follow the selection.
 * Lifecycle events are hooked in Awake and removed in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Modal;
using Zenject;

namespace Gardador.SBW
{
    public class YesNoDialogModalView : Modal
    {
        [SerializeField]
        private HorizontalScrollView horizontalScrollView = default!;

        [SerializeField]
        private YesNoDialogButton dialogButtonPrefab = default!;

        [SerializeField]
        private LocalizeString messageLocalizeString = default!;

        [SerializeField]
        private TextMeshProUGUI timerString = default!;

        [Inject]
        private DiContainer container = default!;

        /// <summary>
        /// The list order matches the index that CreateButton hands back.
        /// </summary>
        private readonly List<IYesNoDialogButtonSetter> buttons = new();

        public IScrollViewSetter ScrollView => horizontalScrollView;

        public TextMeshProUGUI TimerString => timerString;

        public override IEnumerator Initialize()
        {
            //ボタンの水平スクロールビューの初期化
            horizontalScrollView.Initialize(dialogButtonPrefab.gameObject, buttons.Select(x => x.Button).ToList());

            // 選択中のインデックスの変更時に設定
            for (var i = 0; i < buttons.Count; i++)
            {
                // A per-iteration copy, so each closure compares against its own index.
                var index = i;
                var button = buttons[index];
                horizontalScrollView.SelectButtonIndex
                    .TakeUntilDestroy(this)
                    .Subscribe(selectIndex =>
                    {
                        // With three buttons and index 1 selected, only the second shows its frame
                        // and the select colour.
                        button.SetEnableSelectionFrame(index == selectIndex);
                        button.SetColor(index == selectIndex);
                    });
            }

            yield break;
        }

        public IYesNoDialogButtonSetter CreateButton(YesNoDialogButtonType type, out int index)
        {
            // Created through the container, so the new button gets its injections.
            var dialogButton = container.InstantiatePrefabForComponent<IYesNoDialogButtonSetter>(dialogButtonPrefab, horizontalScrollView.Content);
            // The index is the count before adding: 0 for the first button, 1 for the second.
            index = buttons.Count;
            dialogButton.SetType(type);
            buttons.Add(dialogButton);

            return dialogButton;
        }

        public void SetEntryKey(string entryKey, Dictionary<string, object>? localVariables = null)
        {
            messageLocalizeString.SetEntry(entryKey, localVariables);
        }

        public void SetEnableAllButton(bool isEnable)
        {
            foreach (var button in buttons)
            {
                button.SetEnableButton(isEnable);
            }
        }

        private void Awake()
        {
            horizontalScrollView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            horizontalScrollView.RemoveLifecycleEvent(this);
            // Drops the container reference when the view is destroyed.
            container = null!;
        }
    }
}
