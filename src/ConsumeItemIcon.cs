/*
 * Shows an item icon with a counter and animates it counting down from one number to another,
 * playing a fade-in clip once and then a consume clip per step. The caller awaits the countdown
 * and then calls FadeOutAsync, which plays the fade-out clip and hides the root.
 */
using Animancer;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    /// <summary>
    /// カウントダウンを行うアイコン
    /// </summary>
    public class ConsumeItemIcon : MonoBehaviour
    {
        [SerializeField] private GameObject iconRoot;

        [SerializeField] private Image iconImage;

        [SerializeField] private TMP_Text counterText;

        [SerializeField] private AnimancerComponent animator;
        [SerializeField] private AnimationClip fadeInClip;
        [SerializeField] private AnimationClip consumeClip;
        [SerializeField] private AnimationClip fadeOutClip;
        
        public void Show() => iconRoot.SetActive(true);
        public void Hide() => iconRoot.SetActive(false);
        
        /// <summary>
        /// The counter shows countFrom during the fade-in, then steps down one value per consume
        /// clip and ends showing countTo. For example, countFrom 5 and countTo 3 shows 5, then 4
        /// and 3. If countTo is not below countFrom, no consume clip plays.
        /// </summary>
        public async UniTask CountDownAsync(Sprite icon, int countFrom, int countTo)
        {
            iconImage.sprite = icon;
            SetCount(countFrom);
            Show();
            
            await animator.PlayAsObservable(fadeInClip);
            
            var i=countFrom-1;
            while (countTo <= i)
            {
                SetCount(i);
                await animator.PlayAsObservable(consumeClip);
                animator.Stop();
                i--;
            }
        }
        
        public async UniTask FadeOutAsync()
        {
            await animator.PlayAsObservable(fadeOutClip);
            
            Hide();
        }
        
       private void SetCount(int count) => counterText.text = $"{count}";
    }
}
