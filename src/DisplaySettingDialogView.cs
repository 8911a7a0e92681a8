/*
 * Sets the dialog's message and its two button labels from localization entries. It then turns
 * each button's submit stream into a call of the public OnYes or OnNo action. The subscriptions
 * end when this object is destroyed, and a press with no action assigned is ignored.
 */
using TMPro;
using System;
using System.Collections;
using UnityEngine;

using UnityScreenNavigator.Runtime.Core.Modal;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 解像度ダイアログのシーン上の親Viewオブジェクト
    /// </summary>
    public class DisplaySettingDialogView : Modal
    {
        [SerializeField]
        private YesNoDialogButton yesButton;

        [SerializeField]
        private YesNoDialogButton noButton;

        [SerializeField]
        private LocalizeString messageText;

        [SerializeField]
        private TextMeshProUGUI timerText;

        /// <summary>
        /// The presenter assigns this. It is read at each submit, so assigning it again later
        /// changes what a press does.
        /// </summary>
        public Action OnYes;

        public Action OnNo;

        public override IEnumerator Initialize()
        {
            //メッセージテキストを解像度ダイアログのテキストにする
            messageText.SetEntry("Option_Dirty_Display_Setting_Dialog");

            //Yesボタンのラベルテキストを登録する
            yesButton.SetLabelTextEntry("Common_Dialogue_YesMessage");

            //"はい"ボタンが押された時イベント登録する
            yesButton.Button.OnSubmitCallback
                .TakeUntilDestroy(this)
                .Where(_ => true)
                .Subscribe(_ => OnYes?.Invoke());

            //Noボタンのラベルテキストを登録する
            noButton.SetLabelTextEntry("Common_Dialogue_NoMessage");

            //"いいえ"ボタンが押された時イベントを登録する
            noButton.Button.OnSubmitCallback
                .TakeUntilDestroy(this)
                .Where(_ => true)
                .Subscribe(_ => OnNo?.Invoke());

            yield break;
        }
    }
}
