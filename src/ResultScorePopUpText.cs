using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// A score that pops up over a player on the result screen, rises while it fades out, then
    /// destroys itself.
    /// </summary>
    public class ResultScorePopUpText : MonoBehaviour, IResultScorePopUpTextSetter
    {
        [SerializeField] private TMP_Text scoreText;
        [SerializeField] private float fontSize = 36f;
        [SerializeField] private float topScoreFontSize = 48f;
        [SerializeField] private float riseHeight = 50f;
        [SerializeField] private float duration = 1.5f;

        private Sequence sequence;

        public void SetColor(Color color)
        {
            scoreText.color = color;
        }

        public void SetText(string text)
        {
            scoreText.SetText(text);
        }

        public void SetFontSize(bool isTopScore)
        {
            scoreText.fontSize = isTopScore ? topScoreFontSize : fontSize;
        }

        public void PopUp(Vector3 worldPosition)
        {
            // The world point is placed in the space of the root canvas, which this text is under.
            var canvas = GetComponentInParent<Canvas>().rootCanvas;
            transform.localPosition = canvas.WorldToLocalPoint(worldPosition);

            Utility.KillTween(ref sequence);
            sequence = DOTween.Sequence()
                .Append(transform.DOLocalMoveY(transform.localPosition.y + riseHeight, duration))
                .Join(scoreText.DOFade(0f, duration).SetEase(Ease.InQuad))
                .AppendCallback(() => Destroy(gameObject));
        }

        private void OnDestroy()
        {
            Utility.KillTween(ref sequence);
        }
    }
}
