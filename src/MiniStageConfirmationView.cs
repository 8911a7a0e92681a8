/*
 * A fading panel that shows one stage's image, number, high score and a row of treasure icons, and
 * follows a world-space target on screen while it is visible. Setters fill in the contents. Show
 * and Hide start a fade of the canvas group and show or hide the key guide along with it, and each
 * new fade kills the one before. Start hides the panel at once, then every frame, while a target
 * is set and alpha is above zero, places the panel at the target's position plus offset, converted
 * through the root canvas.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

#nullable enable

namespace Gardador.SBW
{
    public class MiniStageConfirmationView : MonoBehaviour, IMiniStageConfirmationView
    {
        [SerializeField] private CanvasGroup canvasGroup = null!;

        [SerializeField] private Image stageImage = null!;

        [SerializeField] private TMP_Text stageNumText = null!;

        [SerializeField] private TMP_Text hiScoreCountText = null!;

        [SerializeField] private Transform treasureIconsRoot = null!;

        [SerializeField] private TreasureIcon treasureIconPrefab = null!;

        [SerializeField] private Vector2 offset = default;

        [SerializeField] private float duration = 0;

        [SerializeField] private KeyGuideFollowTarget keyGuide = null!;

        [Inject]
        private DiContainer container = null!;

        private Transform? target = null;

        private Tweener? tweener = null;

        private readonly List<TreasureIcon> treasureIconList = new();

        public void SetTarget(Transform target) => this.target = target;

        public void SetStageImage(Sprite sprite) => this.stageImage.sprite = sprite;

        public void SetStageNumText(int value) => this.stageNumText.SetText($"{value}");

        /// <summary>
        /// Rebuilds the icons from scratch on every call: old icons are destroyed, then
        /// placementCount new ones are made through the DI container so they get injected, and only
        /// the first obtainedCount are enabled. For example, obtained 2 and placement 5 gives two
        /// enabled icons followed by three disabled ones. A placementCount of zero or less leaves
        /// no icons.
        /// </summary>
        public void SetPlacementItemIcon(int obtainedCount, int placementCount)
        {
            foreach (var icon in treasureIconList)
            {
                Destroy(icon.gameObject);
            }

            treasureIconList.Clear();

            for (var i = 0; i < placementCount; i++)
            {
                var icon = container.InstantiatePrefabForComponent<TreasureIcon>(treasureIconPrefab, treasureIconsRoot);
                icon.SetEnableIconImage(i < obtainedCount);
                treasureIconList.Add(icon);
            }
        }

        public void SetHiScoreCountText(int value) => this.hiScoreCountText.SetText($"{value}");

        public void Show()
        {
            SetAlpha(1);

            this.keyGuide.Show();
        }

        public void Hide()
        {
            SetAlpha(0);

            this.keyGuide.Hide();
        }

        private void SetAlpha(float value)
        {
            // Killing the running fade first keeps an earlier fade, such as a Show just before
            // this Hide, from fighting the new one.
            this.tweener?.Kill();
            this.tweener = this.canvasGroup.DOFade(value, this.duration);
        }

        private void Start()
        {
            this.canvasGroup.alpha = 0;

            var canvas = GetComponentInParent<Canvas>().rootCanvas;

            this.UpdateAsObservable()
                .TakeUntilDestroy(this)
                .Where(_ => this.target != null)
                .Where(_ => this.canvasGroup.alpha > 0)
                .Subscribe(_ =>
                {
                    var position = this.target!.position + (Vector3)this.offset;
                    this.transform.localPosition = canvas.WorldToLocalPoint(position);
                });
        }

        private void OnDestroy()
        {
            Utility.KillTween(ref this.tweener, true);
        }
    }
}
