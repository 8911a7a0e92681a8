/*
 * Page view for an obtained item. It sets the localized category, name and description texts,
 * activates the icon matching a type, plays particle effects and an icon tween, and fades the
 * texts. OpenBoxAsync spawns a box preview prefab through the DI container, shows its render
 * texture on a raw image, and awaits the preview's entry and open animations.
 * DestroyPresentBoxPreview removes the preview and clears the image. The presenter calls these in
 * sequence and reads the timing and skip settings through the read-only properties.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class TreasureResultPageView : Page
    {
        [SerializeField] private LocalizeString itemCategoryLocalizeString;
        [SerializeField] private LocalizeString nameLocalizeString;
        [SerializeField] private LocalizeString descriptionLocalizeString;
        
        [SerializeField] private CanvasGroup textsCanvasGroup;

        /// <summary>
        /// Each entry pairs an icon type with an icon object, and several entries may share a type.
        /// </summary>
        [SerializeField] private List<ResultTreasureItemIconData> ResultTreasureItemIconDataList;

        [SerializeField] private RawImage rawImage;
        [SerializeField] private Transform effectRoot;
        [SerializeField] private DOTweenAnimation itemIconAnimation;
        /// <summary>
        /// Seconds the item icon stays shown before the presenter moves on; read through
        /// ShowTimeSeconds.
        /// </summary>
        [SerializeField] private float showTimeSeconds;

        [SerializeField] private TreasureResultPresentBoxPreview presentBoxPreviewPrefab;

        [SerializeField] private bool isPushButtonSkippableBoxOpenAnimation;
        [SerializeField] private bool isPushButtonSkippableShowItemIcon;

        /// <summary>
        /// Filled in Start from the direct children of effectRoot that carry a ParticleSystem.
        /// </summary>
        private readonly List<ParticleSystem> particleSystems = new();

        /// <summary>
        /// Instantiating through the container lets the spawned preview receive its injected
        /// fields.
        /// </summary>
        [Inject] private DiContainer container;

        private TreasureResultPresentBoxPreview currentPresentBoxPreview;
        
        private Tweener alphaTweener;
        
        public float ShowTimeSeconds => showTimeSeconds;
        public float ItemIconAnimationDelay => itemIconAnimation.delay;
        public bool IsPushButtonSkippableBoxOpenAnimation => isPushButtonSkippableBoxOpenAnimation;
        public bool IsPushButtonSkippableShowItemIcon => isPushButtonSkippableShowItemIcon;

        public void SetEntryItemCategory(string entryName)
        {
            itemCategoryLocalizeString.SetEntry(entryName);
        }

        public void SetTable(string tableReference)
        {
            // Name and description share one table, while the category text keeps its own.
            nameLocalizeString.SetTable(tableReference);
            descriptionLocalizeString.SetTable(tableReference);
        }

        public void SetEntryName(string entryName)
        {
            nameLocalizeString.SetEntry(entryName);
        }

        public void SetEntryDescription(string entryName)
        {
            descriptionLocalizeString.SetEntry(entryName);
        }

        public void SetActiveDescriptionText(bool isActive)
        {
            descriptionLocalizeString.gameObject.SetActive(isActive);
        }

        public void SetActiveResultTreasureItemIcon(TreasureIconType activeType)
        {
            // Activates every entry whose type matches and deactivates all the others, so a type
            // with no entry leaves every icon hidden.
            foreach (var resultTreasureItemIconData in ResultTreasureItemIconDataList)
            {
                var type = resultTreasureItemIconData.Type;
                resultTreasureItemIconData.ResultTreasureItemIcon.gameObject.SetActive(type == activeType);
            }
        }

        public TreasureItemIcon GetResultTreasureItemIcon(TreasureIconType type)
        {
            // Returns the icon of the first entry with that type, or null when the list has none.
            return ResultTreasureItemIconDataList.Where(x => x.Type == type).FirstOrDefault()
                ?.ResultTreasureItemIcon;
        }

        public void PlayEffect()
        {
            foreach (var particleSystem in particleSystems)
            {
                particleSystem.Play();
            }
        }

        public void StopEffect()
        {
            foreach (var particleSystem in particleSystems)
            {
                particleSystem.Stop();
            }
        }

        public void PlayItemIconAnimation()
        {
            itemIconAnimation.DORestart();
        }

        public void SetTextsAlpha(float value, bool isPlayAnimation = true)
        {
            alphaTweener?.Kill();
            // Passing false applies the alpha through a zero-length tween. Otherwise the fade
            // lasts as long as the icon animation, so the texts and the icon finish together.
            alphaTweener = textsCanvasGroup.DOFade(value, isPlayAnimation ? itemIconAnimation.duration : 0);
        }
        
        public async UniTask OpenBoxAsync(CancellationToken token)
        {
            currentPresentBoxPreview = container.InstantiatePrefabForComponent<TreasureResultPresentBoxPreview>(presentBoxPreviewPrefab);
            // The texture size is the raw image's size rounded up on each axis; for example, 200.4
            // x 99.6 becomes 201 x 100.
            currentPresentBoxPreview.Create(Vector2Int.CeilToInt(rawImage.rectTransform.sizeDelta));
            rawImage.enabled = true;
            rawImage.texture = currentPresentBoxPreview.RenderTexture;
            await currentPresentBoxPreview.PlayEntryAnimationAsync(token);
            await currentPresentBoxPreview.OpenBoxAsync(token);
            // If the token cancels during either animation, the awaits throw and these resets are
            // skipped, which is why DestroyPresentBoxPreview repeats them.
            rawImage.enabled = false;
            rawImage.texture = null;
        }

        public void DestroyPresentBoxPreview()
        {
            // Safe to call when no preview exists; it still clears the raw image.
            currentPresentBoxPreview?.Destroy();
            currentPresentBoxPreview = null;
            rawImage.enabled = false;
            rawImage.texture = null;
        }

        private void Start()
        {
            rawImage.enabled = false;
            // Iterating a Transform visits only its direct children. Each particle system found is
            // stopped so that none plays until PlayEffect.
            foreach ( Transform effect in effectRoot )
            {
                var particleSystem = effect.GetComponent<ParticleSystem>();
                if ( particleSystem == null ) continue;
                particleSystem.Stop();
                particleSystems.Add( particleSystem );
            }
        }

        void OnDestroy()
        {
            rawImage.texture = null;
            // DOKill(true) completes the icon tween before killing it.
            itemIconAnimation.DOKill(true);
            Utility.KillTween(ref alphaTweener, false);
            container = null;
        }

        [System.Serializable]
        private class ResultTreasureItemIconData
        {
            [SerializeField] private TreasureIconType type;
            [SerializeField] private TreasureItemIcon resultTreasureItemIcon;

            public TreasureIconType Type => type;
            public TreasureItemIcon ResultTreasureItemIcon => resultTreasureItemIcon;
        }
    }
}
