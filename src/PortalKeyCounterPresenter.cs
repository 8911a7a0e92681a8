/*
 * Displays how many of each configured key item are held. Initialize starts Setup without waiting
 * for it. Setup waits until at least one player exists. Then, for each configured item, it creates
 * a count view up front if the item is shown by default, and watches the item count, creating the
 * view the first time the count becomes positive.
 */
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     入場に必要なアイテムの所持数表示機能：MVPパターンのPresenter
    /// </summary>
    public class PortalKeyCounterPresenter : BasePagePresenter
    {
        [SerializeField] private PortalKeyCounterPageView pageView;
        [Inject]                private IPortalKeyCounterModel   model;

        public override IEnumerator Initialize()
        {
            Setup().Forget();

            yield break;
        }

        private async UniTask Setup()
        {
            // The list reference is taken once, and its Count is rechecked every Update until it
            // is nonzero.
            IReadOnlyList<IPlayer> playerList = model.PlayerList.Players;

            // プレイヤーがいるまで待機
            await UniTask.WaitWhile(() => playerList.Count <= 0, PlayerLoopTiming.Update);

            // 各インベントリのプレイヤーの所持数に変化が起きたらイベント処理を追加、設定
            foreach (PortalKeyViewData data in pageView.PortalKeyViewDataList)
            {
                IPortalKeyCountView portalKeyCountView = null;

                if (data.IsShowDefault)
                {
                    portalKeyCountView = AddCountView(data);
                }

                // The count is polled each frame, with the first value and later changes passed
                // on. For example, a hidden item going from 0 to 2 creates its view and shows 2.
                model.ObserveEveryValueChanged(x => x.GetItemCount(data.FieldItemID))
                    .TakeUntilDestroy(this)
                    .Subscribe(count =>
                    {
                        if (count > 0 && portalKeyCountView == null)
                        {
                            portalKeyCountView = AddCountView(data);
                        }

                        // Default-shown items stay visible at zero. Other items are hidden at
                        // zero, but their view is kept for later reuse.
                        portalKeyCountView?.SetActive(count > 0 || data.IsShowDefault);

                        portalKeyCountView?.SetText(count);
                    });
            }
        }

        private IPortalKeyCountView AddCountView(PortalKeyViewData data)
        {
            IPortalKeyCountView view = pageView.AddPortalKeyCountView();

            // プレイヤーに表示するスプライトを設定
            Sprite sprite = model.GetIconSprite(data.FieldItemID);

            view.SetSprite(sprite);

            return view;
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
