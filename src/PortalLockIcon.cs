/*
 * Flashes a lock icon to a given colour and fades it back to white, killing any running tween so
 * repeated calls restart the fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class PortalLockIcon : MonoBehaviour
    {
        [SerializeField] private Image icon;
        
        private Tweener tweener;
        
        public void DOColor(Color colorTo, float duration, Ease easeType)
        {
            // The colour is set at once and then tweened back to white over the duration.
            icon.color = colorTo;

            KillTween();

            tweener = icon.DOColor(Color.white, duration).SetEase(easeType);
        }
        
        private void OnDestroy() => KillTween();
        private void KillTween() => Utility.KillTween(ref tweener); 
    }
}
