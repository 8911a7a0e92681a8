/*
 * Connects the display-setting dialog's buttons to callbacks set from outside. During Initialize
 * it points the view's yes and no actions at this presenter's own OnYes and OnNo, so the owner of
 * the dialog assigns handlers here rather than on the view.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 解像度ダイアログのプレゼンター
    /// DisplaySettingDialogのPresenterはModalViewを持つ
    /// </summary>
    public class DisplaySettingDialogPresenter : BaseModalPresenter
    {
        [SerializeField]
        private DisplaySettingDialogView modalView;

        [Inject]
        private IMainContainerKeyData mainContainerKeyData;

        [Inject]
        private IPlayerInputAssigner inputAssigner;

        private bool isSelected;

        public Action OnYes;
        public Action OnNo;

        public override IEnumerator Initialize()
        {
            // 現在のシーンのPageContainer(普通はMainPageContainer)と自分のModalContainerを取得する
            var pageContainer = PageContainer.Find(mainContainerKeyData.MainPageContainerKey);
            var modalContainer = ModalContainer.Find(mainContainerKeyData.MainModalContainerKey);

            //まず"はい"ボタンが押された時の処理を登録する
            modalView.OnYes = () => {
                // OnYes is read inside the lambda at each press, so a handler assigned after
                // Initialize still runs. An unset handler makes the press do nothing.
                OnYes?.Invoke();
            };

            //次"いいえ"ボタンが押された時の処理を登録する
            modalView.OnNo = () => {
                OnNo?.Invoke();
            };

            // The coroutine finishes at once without yielding a frame.
            yield break;
        }
    }
}
