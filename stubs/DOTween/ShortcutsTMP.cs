// Stand-in for DOTween Pro's DOTweenTMPAnimator: holds an offset per character of a TMP text and tweens it; no text mesh is moved.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenTMPAnimator
    {
        readonly Dictionary<int, Vector3> charOffsets = new Dictionary<int, Vector3>();

        public DOTweenTMPAnimator(TMP_Text target)
        {
            this.target = target;
        }

        public TMP_Text target { get; }

        public TMP_TextInfo textInfo
        {
            get
            {
                return target.textInfo;
            }
        }

        public Vector3 GetCharOffset(int charIndex)
        {
            return charOffsets.TryGetValue(charIndex, out Vector3 offset) ? offset : Vector3.zero;
        }

        public void SetCharOffset(int charIndex, Vector3 offset)
        {
            charOffsets[charIndex] = offset;
        }

        public Tweener DOOffsetChar(int charIndex, Vector3 endValue, float duration)
        {
            return ShortcutExtensions.Vector3Tween(target, () => GetCharOffset(charIndex), value => SetCharOffset(charIndex, value), endValue, duration);
        }
    }
}
