/*
 * Once its page finishes being pushed, this presenter shows each model entry in turn on its own
 * pushed page. Each page waits a fixed time, then takes any button press, and closes. It then pops
 * the main page container and tells the model it has finished. Registering with the page view in
 * Awake is what lets DidPushEnter be called.
 */
namespace Gardador.SBW
{
    using System.Threading;
    using Cysharp.Threading.Tasks;
    using UnityEngine;
    using UnityEngine.InputSystem;
    using UnityScreenNavigator.Runtime.Core.Page;
    using Zenject;

    public class ItemUnlockPresenter : BasePagePresenter
    {
        [field: SerializeField]
        private Page pageView;

        [field: SerializeField]
        private PageContainer container;

        [field: SerializeField]
        private string contentsKey;

        /// <summary>
        /// Seconds before a button press is listened for; presses during this wait are not
        /// observed.
        /// </summary>
        [SerializeField]
        private float timeUntilSkippable = 3f;

        [Inject]
        private IItemUnlockModelSetter model;

        private void Awake()
        {
            this.pageView.AddLifecycleEvent(this);
        }

        private void OnDestroy()
        {
            this.pageView.RemoveLifecycleEvent(this);
        }

        public override void DidPushEnter()
        {
            // Fire-and-forget; the token is tied to this object's destruction.
            this.PagingContents(this.GetCancellationTokenOnDestroy()).Forget();
        }

        private async UniTask PagingContents(CancellationToken token = default)
        {
            // With an empty array the loop is skipped and the main page closes at once.
            var contents = this.model.Contents;

            foreach (var content in contents)
            {
                await this.ShowUnlockContents(content, token);
            }

            // 開放演出後、メインのページを閉じる
            var mainPageContainer = PageContainer.Find(this.model.MainPageContainerKey);
            await mainPageContainer.Pop(true);

            // ページ演出中は戻る処理をさせない
            await UniTask.WaitWhile(() => mainPageContainer.IsInTransition);

            // Runs only after the main container's transition ends, so listeners see a settled
            // screen.
            this.model.NotifyFinished();
        }

        private async UniTask ShowUnlockContents(UnlockItemContents contents, CancellationToken token = default)
        {
            // ページ表示
            await this.container.Push(this.contentsKey, true, true, page =>
            {
                // Fills the pushed page: one icon per item in Items order, then the description
                // key.
                var unlockView = page.gameObject.GetComponent<ItemUnlockView>();

                foreach (var item in contents.Items)
                {
                    var sprite = this.model.GetSprite(item);
                    unlockView.AddUnlockItem(sprite);
                }

                unlockView.SetDescriptionEntry(contents.DescriptionEntryKey);
            });

            // スキップ可能になるまで待機する
            await UniTask.Delay(System.TimeSpan.FromSeconds(this.timeUntilSkippable));

            // Cancellation is checked only here, after each wait, ending the whole sequence by
            // throwing.
            token.ThrowIfCancellationRequested();

            // いずれかのボタン入力を待つ
            await InputSystem.onAnyButtonPress.ToUniTask(true);

            // ページを閉じる
            await this.container.Pop(true);

            // ページ演出中は戻る処理をさせない
            await UniTask.WaitWhile(() => this.container.IsInTransition);
        }
    }
}
