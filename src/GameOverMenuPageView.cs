/*
 * Page view for the game-over menu that builds its buttons and keeps a selection highlight on the
 * one the vertical scroll view marks as selected. CreateButton instantiates each button through
 * the DI container into the scroll content and records it in a list. Initialize passes that list
 * to the scroll view and subscribes each button to the selected index. It sees only buttons
 * already created, so a button added later gets no highlight wiring.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class GameOverMenuPageView : Page
    {


        /// <summary>
        /// Filled by CreateButton; list order gives the indices that the scroll view and the
        /// selection highlight use.
        /// </summary>
        private readonly List<GameOverButton> buttons = new List<GameOverButton>();
        [SerializeField] private VerticalScrollView verticalScrollView;
        [SerializeField] private GameOverButton gameOverButtonPrefab;
        [SerializeField] private GameOverButton gameOverContinueButtonPrefab;
        [SerializeField] private GameOverButton gameOverRetryButtonPrefab;
        [Inject] private DiContainer container;

        public IScrollViewSetter ScrollView => verticalScrollView;

        public override IEnumerator Initialize()
        {
            verticalScrollView.Initialize(gameOverButtonPrefab.gameObject, buttons.Select(x => x.Button).ToList());
            for (var i = 0; i < buttons.Count; i++)
            {
                var index = i;
                var button = buttons[index];
                // Every button watches the same index and lights up only when its own captured
                // position matches it.
                verticalScrollView.SelectButtonIndex.TakeUntilDestroy(this).Subscribe(selectIndex =>
                {
                    button.SetEnableSelectionFrame(index == selectIndex);
                    button.SetColor(index == selectIndex);
                });
            }

            yield break;
        }

        public IGameOverButtonSetter CreateButton(GameOverButtonType type)
        {
            var instance = InstantiateButton(type);
            // Initialize runs before SetType and before the button is added to the list.
            instance.Initialize();
            instance.SetType(type);
            buttons.Add(instance);
            return instance;
        }

        public void SetEnableAllButton(bool isEnable)
        {
            foreach (var button in buttons)
            {
                button.SetEnableButton(isEnable);
            }
        }

        #region private

        private void Awake()
        {
            verticalScrollView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            verticalScrollView.RemoveLifecycleEvent(this);
            container = null;
        }

        /// <summary>
        /// Continue and Retry have their own prefabs; EscapeTheStage and any other type fall back
        /// to the generic button prefab.
        /// </summary>
        private GameOverButton InstantiateButton(GameOverButtonType buttonType)
        {
            GameOverButton prefab;
            switch (buttonType)
            {
                case GameOverButtonType.Continue:
                    prefab = gameOverContinueButtonPrefab;
                    break;
                case GameOverButtonType.EscapeTheStage:
                    prefab = gameOverButtonPrefab;
                    break;
                case GameOverButtonType.Retry:
                    prefab = gameOverRetryButtonPrefab;
                    break;
                default:
                    prefab = gameOverButtonPrefab;
                    break;
            }


            // Instantiating through the container lets the button's own injected fields be filled,
            // and places it under the scroll content.
            return container.InstantiatePrefabForComponent<GameOverButton>(prefab, verticalScrollView.Content);
        }

        #endregion
    }
}
