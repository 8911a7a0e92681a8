/*
 * Holds inspector-set DOTween shake parameters and turns them into a position-shake tween on a
 * given transform. The inspector limits vibrato to 1 to 50 and randomness to 0 to 90.
 */
using DG.Tweening;
using UnityEngine;

namespace Gardador.SBW
{
    [System.Serializable]
    public class ShakeTweenSetting
    {
        [SerializeField]
        private float duration;

        [SerializeField]
        private float strength;

        [SerializeField, Range(1, 50)]
        private int vibrato;

        [SerializeField, Range(0, 90)]
        private float randomness;

        [SerializeField]
        private bool snapping;

        [SerializeField]
        private bool fadeOut;

        public Tweener DOAnimation(Transform target)
        {
            return target.DOShakePosition(duration, strength, vibrato, randomness, snapping, fadeOut);
        }
    }
}
