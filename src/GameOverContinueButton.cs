/*
 * Adds a required-coin label to a GameOverButton and recolors it whenever that button publishes a
 * selection change, switching to a shortage color when coins are not enough.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using DG.Tweening;

namespace Gardador.SBW {
    /// <summary>
    /// ゲームオーバーコンテニューボタン
    /// </summary>
    public class GameOverContinueButton : MonoBehaviour {
        [SerializeField]
        private GameOverButton gameOverButton;
        [SerializeField]
        private TMP_Text requiredCoinText;
        [SerializeField]
        private Color selectedColor;
        [SerializeField]
        private Color deselectedColor;
        [SerializeField]
        private Color coinShortageColor;

        /// <summary>
        /// Defaults to true so the label uses normal colors until told otherwise.
        /// </summary>
        private bool isCoinEnough = true;

        /// <summary>
        /// 必要コイン枚数
        /// </summary>
        /// <param name="value">枚数</param>
        public void SetRequiredCoinAmount(int value) {
            requiredCoinText.SetText($"{value}");
        }

        /// <summary>
        /// コインが足りるか
        /// </summary>
        /// <param name="value">持っている所持金＞=必要コイン枚数 = true</param>
        public void SetIsCoinEnough(bool value) {
            // Only stored; the label color updates on the next OnColorChanged, so set this before
            // the button's SetColor.
            isCoinEnough = value;
        }

        private void Awake() {
            gameOverButton.OnColorChanged
            .TakeUntilDestroy(this)
            .Subscribe(isSelected => {
                var color = isSelected ? selectedColor : deselectedColor;
                // Shortage overrides selection: with isCoinEnough false the label is
                // coinShortageColor whether selected or not.
                color = isCoinEnough ? color : coinShortageColor;
                requiredCoinText.color = color;
            });
        }
    }
}
