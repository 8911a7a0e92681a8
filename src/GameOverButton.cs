/*
 * Game-over menu button that shows a localized label, a selection frame and particle effects under
 * effectRoot. SetColor tints the label and publishes the selection flag through OnColorChanged,
 * which other components such as GameOverContinueButton use to recolor their own parts. Initialize
 * must run before PlayEffect or StopEffect, since those only act on the particle systems it
 * collected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

namespace Gardador.SBW {

    /// <summary>
    /// ゲームオーバー時に出るボタン
    /// </summary>
    public class GameOverButton : MonoBehaviour, IGameOverButtonSetter, IGameOverButton {
        [SerializeField]
        private GameOverButtonType type;
        [SerializeField]
        private UIButton button;

        public IUIButtonSetter Button => button;

        [SerializeField]
        private Image selectionFrameImage;
        [SerializeField]
        private LocalizeString localizeString;
        [SerializeField]
        private TMP_Text text;
        [SerializeField]
        private GameObject effectRoot;
        [SerializeField]
        private Color selectedColor;
        [SerializeField]
        private Color deselectedColor;
        [SerializeField]
        private bool isStopEffectClear;

        private readonly Subject<bool> onColorChanged = new Subject<bool>();

        public IObservable<bool> OnColorChanged => onColorChanged;

        private List<ParticleSystem> particleSystems = new List<ParticleSystem>();

        /// <summary>
        /// Every direct child of effectRoot is expected to hold a ParticleSystem, since
        /// GetComponent returns null otherwise. Each call appends again, so a second call would
        /// list every effect twice.
        /// </summary>
        public void Initialize() {
            // 全てのエフェクトを取得して停止状態にしておく
            foreach (Transform t in effectRoot.transform) {
                var ps = t.GetComponent<ParticleSystem>();
                ps.Stop();
                particleSystems.Add(ps);
            }
        }

        public void SetType(GameOverButtonType type) {
            this.type = type;
        }

        public void SetEnableSelectionFrame(bool isEnable) {
            selectionFrameImage.enabled = isEnable;
        }

        public void SetLabelTextEntry(string entryName) {
            localizeString.SetEntry(entryName);
        }

        public void SetColor(bool isSelect) {
            this.text.color = isSelect ? selectedColor : deselectedColor;
            // Subscribers are notified after the label color is set, on every call even if the
            // state did not change.
            onColorChanged.OnNext(isSelect);
        }

        public void SetEnableButton(bool isEnable) {
            button.enabled = isEnable;
        }

        public void PlayEffect() {
            foreach (var effect in particleSystems) {
                effect.gameObject.SetActive(true);
                effect.Play();
            }
        }

        /// <summary>
        /// Stopping deactivates each effect object; Clear additionally removes particles already
        /// emitted, only when isStopEffectClear is set.
        /// </summary>
        public void StopEffect() {
            foreach (var effect in particleSystems) {
                effect.gameObject.SetActive(false);
                if(isStopEffectClear) {
                    effect.Clear();
                }
            }
        }
    }
}
