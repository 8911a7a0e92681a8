/*
 * Builds the tips menu: one scroll item per category, and categories with tips that are unlocked
 * get select handlers that load their tips into the model. The stick pages through tips, cancel
 * pops the option page, and the detail panel redraws whenever the model's current tip changes. All
 * input is ignored while either page container is in transition or this object is inactive.
 */
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityScreenNavigator.Runtime.Core.Page;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Localization;
using Zenject;
using Gardador.SBW.Sound;

namespace Gardador.SBW
{
    public class TipsOptionMenuPresenter : BasePagePresenter
    {
        [SerializeField] TipsOptionMenuPageView pageView;
        [Inject] ITipsOptionMenuModelSetter model;

        public override void DidPushEnter()
        {
            SetPlayableNearlyEndTime();
        }

        public override IEnumerator Initialize()
        {

            // Both containers are looked up once here and captured by every handler below.
            var mainPageContainer = PageContainer.Find(model.OptionModel.MainPageContainerKey);
            var optionPageContainer = PageContainer.Find(model.OptionModel.OptionKeyData.OptionPageContainerKey);


            // Local function shared by every input handler as the gate against transitions.
            bool CanAction() => !mainPageContainer.IsInTransition && !optionPageContainer.IsInTransition && gameObject.activeInHierarchy;

            var itemBuilder = model.ItemBuilder;
            itemBuilder.Initialize();
            var categoryList = itemBuilder.Build(pageView.CategoryList);

            // The first selectable category is the default; select handlers update it, and the
            // detail handler and start coroutine read it.
            TipsOptionScrollItemContent selectedContent = null;

            pageView.ScrollView.SetMultiplayerEventSystem(model.OptionModel.MultiplayerEventSystem);

            for (int i = 0; i < categoryList.Count; i++)
            {
                // Copied per iteration so each closure keeps its own index.
                int index = i;
                TipsOptionScrollItemContent content = categoryList[i];
                ITipsOptionScrollItemSetter item = pageView.CreateItem();
                item.SetContent(content);

                // Items without tips or not yet unlocked are still created and shown, but get no
                // select handlers, so they never change the detail panel.
                if (content.TipsDataArray != null && content.IsUnlock) // 表示させないオプションは作らない
                {
                    if (selectedContent == null)
                    {
                        selectedContent = content;
                    }

                    item.Button.OnSelectCallback
                        .TakeUntilDestroy(this)
                        .Where(_ => CanAction())
                        .Subscribe(_ =>
                        {
                            item.OnSelect();
                            pageView.Cursor.SetPosition(item.Button.Transform);
                            pageView.ScrollView.SetSelectIndex(index);
                            // Selecting index 1 scrolls to position 0; any other index scrolls to
                            // itself.
                            pageView.ScrollView.Scroll(index == 1 ? 0 : index, true);
                            selectedContent = content;
                            model.UpdateTipsDataArray(content.TipsDataArray);

                        });
                    item.Button.OnDeselectCallback
                        .TakeUntilDestroy(this)
                        .Where(_ => CanAction())
                        .Subscribe(_ =>
                        {
                            SE.CursorB();
                            item.OnDeselect();
                        });
                }
            }


            model.OptionModel.UIActions.LeftStick.PerformedAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => CanAction())
                .Select(context => context.ReadValue<Vector2>().normalized)
                .Subscribe(value =>
                {
                    // Only straight right or left inputs page, within Unity's vector equality
                    // tolerance; diagonals do nothing.
                    if (value == Vector2.right)
                    {
                        model.NextTipsData();
                    }
                    else if (value == Vector2.left)
                    {
                        model.PreviousTipsData();
                    }
                });

            model.OptionModel.OnCancel
                .TakeUntilDestroy(this)
                .Where(_ => CanAction())
                .Subscribe(_ =>
                {
                    SE.CancelA();
                    pageView.Cursor.Complete();
                    optionPageContainer.Pop(true);
                });

            model.CurrentTipsDetailData
                .TakeUntilDestroy(this)
                .Where(data => data != null)
                .Subscribe(data =>
                {
                    pageView.TipsDetailPanel.SetCategoryEntryKey(data.CategoryEntryKey);
                    pageView.TipsDetailPanel.SetTitleEntryKey(data.TitleEntryKey);
                    pageView.TipsDetailPanel.SetDescriptionEntryKey(data.DescriptionEntryKey);
                    pageView.TipsDetailPanel.SetActiveLeftArrowImage(data.IsActiveLeftArrow);
                    pageView.TipsDetailPanel.SetActiveRightArrowImage(data.IsActiveRightArrow);
                    pageView.TipsDetailPanel.SetSwitchPageKeyGuide(data.IsActiveSwitchPageKeyGuide);
                    pageView.TipsDetailPanel.SetTipsSpriteEntryKey(data.TipsSpriteEntryKey);

                    // The panel shows only when a selected category exists and is unlocked; a null
                    // selection hides it.
                    pageView.TipsDetailPanel.gameObject.SetActive(selectedContent?.IsUnlock ?? false);
                });

            // Initialize returns at once while the coroutine waits, so the page is not held up by
            // the transition.
            StartCoroutine(CoStartInitialize());
            yield break;

            IEnumerator CoStartInitialize()
            {
                if (selectedContent != null)
                {
                    model.UpdateTipsDataArray(selectedContent.TipsDataArray);
                }

                // Waits for the transition to end before selecting button 1, since selection
                // handlers ignore input until then.
                yield return new WaitUntil(() => CanAction());
                pageView.ScrollView.SelectButton(1);
            }
        }

        void Awake()
        {
            // Registers with the view's lifecycle events; OnDestroy removes the same registration.
            pageView.AddLifecycleEvent(this, 0);
        }

        void OnDestroy()
        {
            pageView.RemoveLifecycleEvent(this);
        }
    }
}
