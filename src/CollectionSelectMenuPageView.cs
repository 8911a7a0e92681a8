/*
 * Page that builds category buttons at runtime and keeps one selected index in a reactive
 * property. Initialize gives the buttons already created their selected or deselected state. It
 * then subscribes to index changes, deselecting the old button and selecting the new one. OnNext
 * and OnBack step the index with wraparound, and the presenter watches SelectedIndex to push the
 * matching category page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class CollectionSelectMenuPageView : Page
    {
        [SerializeField]
        private CollectionCategoryButton buttonPrefab = default;
        [SerializeField]
        private Transform buttonParent = default;
        [SerializeField]
        private SushiCoinCounterView sushiCoinCounterView = default;
        /// <summary>
        /// Seconds the coin counter animation runs, exposed through SushiCoinCountDuration.
        /// </summary>
        [SerializeField]
        private float sushiCoinCountDuration = 1f;

        /// <summary>
        /// 選択中のボタンIndex
        /// </summary>
        public IObservable<int> SelectedIndex => selectedIndex;
        /// <summary>
        /// スシコインカウンター
        /// </summary>
        public ISushiCoinCounterViewSetter SushiCoinCounterView => sushiCoinCounterView;
        /// <summary>
        /// スシコイン増減演出時間
        /// </summary>
        public float SushiCoinCountDuration => sushiCoinCountDuration;

        [SerializeField]
        private GameObject[] contents = default;

        [Inject]
        private DiContainer container = default;
        /// <summary>
        /// Buttons in creation order; a button's list position is the index it is selected by.
        /// </summary>
        private readonly List<ICollectionCategoryButtonSetter> buttons = new List<ICollectionCategoryButtonSetter>();
        
        /// <summary>
        /// Starts at 0, so the first button is the initial selection.
        /// </summary>
        private readonly ReactiveProperty<int> selectedIndex = new ReactiveProperty<int>(0);

        public override IEnumerator Initialize()
        {
            for (int index = 0; index < buttons.Count; index++)
            {
                var button = buttons[index];
                if (selectedIndex.Value == index)
                {
                    button.OnSelect();
                }
                else
                {
                    button.OnDeselect();
                }
            }

            // Pairwise emits only from the first change after subscribing, pairing old and new
            // index; TakeUntilDestroy ends the subscription with the page.
            selectedIndex.TakeUntilDestroy(this).Pairwise().Subscribe(pair =>
            {
                buttons[pair.Previous].OnDeselect();
                buttons[pair.Current].OnSelect();
            });
            yield break;
        }

        public ICollectionCategoryButtonSetter CreateButton()
        {
            // Zenject instantiates the prefab under buttonParent, injects it, and returns its
            // ICollectionCategoryButtonSetter component.
            ICollectionCategoryButtonSetter button = container.InstantiatePrefabForComponent<ICollectionCategoryButtonSetter>(buttonPrefab, buttonParent);
            buttons.Add(button);

            return button;
        }

        /// <summary>
        /// 次へ
        /// </summary>
        public void OnNext()
        {
            var index = selectedIndex.Value;
            // Wraps forward: with 4 buttons, index 3 goes to 0; otherwise it advances by one.
            selectedIndex.Value = index >= buttons.Count - 1 ? 0 : index + 1;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        public void OnBack()
        {
            var index = selectedIndex.Value;
            // Wraps backward: with 4 buttons, index 0 goes to 3; otherwise it steps back by one.
            selectedIndex.Value = 0 >= index ? buttons.Count - 1 : index - 1;
        }

        /// <summary>
        /// コンテンツのアクティブを切り替える
        /// </summary>
        public void SetActiveContents(bool isActive)
        {
            foreach (var content in contents)
            {
                content.SetActive(isActive);
            }
        }

        private void OnDestroy()
        {
            // Note : Zenject側がリタイアするより先にContainerでInstantiateしたオブジェクトがリタイアしようとしてエラーになるのでここで参照を切っておいてリタイアを防ぐ
            container = null;
        }

    }
}
