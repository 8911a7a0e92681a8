/*
 * Drives a page that shows a grid of ability buttons, plus the name and description of the
 * selected ability. CreateButtons builds the grid once. It puts a detail view inside each grid
 * cell and makes that view follow the scroll view's selected index. Each cell's RectTransform is
 * kept beside its detail view, so scroll changes can switch a detail view on only while its cell
 * is inside the viewport. The page enter hooks scroll to and select the current index, but they
 * wait until the buttons exist. If the page is entered before CreateButtons is called, that work
 * is put off until then.
 */
#nullable enable

using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class AbilityListMenuPageView : Page
    {
        [SerializeField] private GridScrollView gridScrollView = default!;
        [SerializeField] private UIButton buttonPrefab = default!;
        [SerializeField] private AbilityListButtonDetail abilityListButtonDetailPrefab = default!;
        [SerializeField] private LocalizeString abilityNameLocalizeString = default!;
        [SerializeField] private LocalizeString descriptionLocalizeString = default!;

        public IScrollViewSetter ScrollView => gridScrollView;
        
        /// <summary>ボタンを生成済みか</summary>
        private bool createdButtons;
        
        /// <summary>
        /// Pairs each grid cell's RectTransform with its detail view, in creation order. A
        /// non-empty list is what marks the grid as already built.
        /// </summary>
        private readonly List<AbilityUIContent> abilityUIContents = new();

        /// <summary>
        /// Holds the same detail views in the same order. Callers get this list as read-only.
        /// </summary>
        private readonly List<AbilityListButtonDetail> abilityListButtons = new();

        public override IEnumerator WillPopEnter()
        {
            Scroll().Forget();
            yield break;
        }

        public override void DidPopEnter()
        {
            SelectButton().Forget();
        }

        public override IEnumerator WillPushEnter()
        {
            Scroll().Forget();
            yield break;
        }

        public override void DidPushEnter()
        {
            SelectButton().Forget();
        }
        
        /// <summary>
        /// ボタンを生成する
        /// </summary>
        /// <param name="buttonCount">ボタン数</param>
        /// <returns>ボタン</returns>
        public IReadOnlyList<AbilityListButtonDetail> CreateButtons(int buttonCount)
        {
            // On the second and later calls, the existing buttons are returned and buttonCount is
            // ignored, so a different count does not rebuild the grid.
            if (abilityUIContents.Count > 0)
                return abilityListButtons.AsReadOnly();
            
            var gridButtons = gridScrollView.CreateButtons(buttonPrefab, buttonCount);
            abilityUIContents.Clear();
            // Every scroll change rechecks which cells are visible. The subscription lives as long
            // as this page.
            gridScrollView
                .OnScrollValueChangedAsObservable()
                .Subscribe(_ =>
                {
                    UpdateScrollContents();
                })
                .AddTo(this);

            for (var i = 0; i < gridButtons.Count; i++)
            {
                // Copies the loop variable so that each subscription compares against its own
                // index.
                var index = i;
                var gridButton = gridButtons[index].GameObject;
                var abilityListButton = Instantiate(abilityListButtonDetailPrefab, gridButton.transform);
                abilityListButton.Initialize(gridButtons[index]);
                // Only the detail view whose index equals the selected index shows its selection
                // frame and highlighted frame colour. The subscription is tied to the grid cell's
                // GameObject.
                gridScrollView.SelectButtonIndex
                    .Subscribe(selectIndex =>
                    {
                        abilityListButton.SetEnableSelectionFrame(index == selectIndex);
                        abilityListButton.SetPanelFrameColor(index == selectIndex);
                    })
                    .AddTo(gridButton);

                abilityUIContents.Add(new AbilityUIContent(gridButton.GetComponent<RectTransform>(), abilityListButton));
                abilityListButtons.Add(abilityListButton);
            }
            
            // Every detail view starts hidden. It becomes visible only when UpdateScrollContents
            // runs after a scroll value change and finds its cell in the viewport.
            for (var i = 0; i < abilityListButtons.Count; i++)
            {
                abilityListButtons[i].gameObject.SetActive(false);
            }

            // Setting this releases the frame-by-frame waits in SelectButton and Scroll.
            createdButtons = true;
            return abilityListButtons.AsReadOnly();
        }
        
        public void SetEntryAbilityName(string entryKey)
        {
            abilityNameLocalizeString.SetEntry(entryKey);
        }
        
        public void SetEntryDescription(string entryKey, Dictionary<string,object>? localVariables = null)
        {
            descriptionLocalizeString.SetEntry(entryKey, localVariables);
        }
        
        private async UniTask SelectButton()
        {
            // Polls each frame until CreateButtons has finished, then reselects whatever index the
            // scroll view already holds.
            await UniTask.WaitUntil(() => createdButtons);
            gridScrollView.SelectButton(gridScrollView.SelectButtonIndex.Value);
        }
        
        private async UniTask Scroll()
        {
            await UniTask.WaitUntil(() => createdButtons);
            // Jumps without animation, so the page opens already positioned on the selected cell.
            gridScrollView.Scroll(gridScrollView.SelectButtonIndex.Value, false);
        }
        
        private void OnDestroy()
        {
            gridScrollView.DestroyButtons();
        }

        private void UpdateScrollContents()
        {
            foreach (var ability in abilityUIContents)
            {
                // The active state is written only when it differs, so views already in the right
                // state are left alone.
                var isActive = gridScrollView.IsContentWithinViewport(ability.rectTransform);
                if (isActive != ability.abilityDetail.gameObject.activeSelf)
                {
                    ability.abilityDetail.gameObject.SetActive(isActive);
                }
            }
        }

        private class AbilityUIContent
        {
            public RectTransform rectTransform;
            public AbilityListButtonDetail abilityDetail;

            public AbilityUIContent(RectTransform rectTransform, AbilityListButtonDetail abilityDetail)
            {
                this.rectTransform = rectTransform;
                this.abilityDetail = abilityDetail;
            }
        }
    }
}
