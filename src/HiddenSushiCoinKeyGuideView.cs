/*
 * Wraps a follow-target key guide and records whether it is showing, so callers can skip redundant
 * shows.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class HiddenSushiCoinKeyGuideView : MonoBehaviour
    {
        [SerializeField] private KeyGuideFollowTarget keyGuide;
        private bool isShowing;

        public bool IsShowing => isShowing;

        public void ShowKeyGuide(Transform target)
        {
            keyGuide.SetTarget(target);
            isShowing = true;
            keyGuide.Show();
        }

        public void HideGuide()
        {
            isShowing = false;
            keyGuide.Hide();
        }
    }
}
