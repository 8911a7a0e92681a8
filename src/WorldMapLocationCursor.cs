/*
 * Loops a pulse on the map cursor frame from Start until the object is destroyed: the frame grows
 * from zero scale to its set scale, then fades out, and the cycle repeats.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    /// <summary>
    /// マップのカーソル
    /// </summary>
    public class WorldMapLocationCursor : MonoBehaviour
    {
        [SerializeField]
        private Image frame;
        [SerializeField]
        private float duration;

        private Sequence sequence;

        private void Start()
        {
            PlayAnimation();
        }
        
        private void OnDestroy()
        {
            sequence?.Kill(true);
        }

        private void PlayAnimation()
        {
            if (sequence != null)
            {
                sequence.Kill(true);
            }

            sequence = DOTween.Sequence();

            sequence.Append(
                frame.transform.DOScale(0, duration).From()
            );

            // This step is joined at the start of the sequence but delayed by duration, so the
            // fade begins when the scale-in ends.
            sequence.Join(
                frame.DOFade(0, duration).SetDelay(duration)
            );

            sequence.SetLoops(-1);
        }
    }
}
