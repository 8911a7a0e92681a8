/*
 * Blinks a renderer's color property through a gradient while active and resets it to defaultColor
 * when stopped, writing through a MaterialPropertyBlock so the shared material is not modified.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class MagmaBlockBlinker : MonoBehaviour
    {
        [SerializeField]
        private MeshRenderer meshRenderer;
        [SerializeField]
        private string propertyName;
        [SerializeField]
        private float blinkSpeed;
        [SerializeField]
        private Color defaultColor;
        [SerializeField]
        private Gradient blinkGradation;

        private bool isOnBlink;
        private float time;
        private MaterialPropertyBlock matPropertyBlock;
        private int propertyNameId;

        public void StartBlink()
        {
            time = 0;
            isOnBlink = true;
        }

        public void StopBlink()
        {
            SetColor(defaultColor);
            isOnBlink = false;
        }

        private void Awake()
        {
            matPropertyBlock = new MaterialPropertyBlock();
            // Cached once so each color write uses the ID instead of the string.
            propertyNameId = Shader.PropertyToID(propertyName);
        }

        private void Update()
        {
            if(isOnBlink == false)
            {
                return;
            }

            // time grows blinkSpeed times faster than real time and each segment spans
            // 1/blinkSpeed of it, so with blinkSpeed 2 a segment lasts 0.25 s and t sweeps up and
            // down every 0.5 s.
            time += blinkSpeed * Time.deltaTime;
            var lengthNormalized = 1 / blinkSpeed;
            // On even segments t rises from 0 toward 1. On odd segments t counts
            // down from 1.
            var t = Mathf.FloorToInt(time / lengthNormalized) % 2 == 0
                ? (time % lengthNormalized) / lengthNormalized
                : 1 - (time % lengthNormalized) / lengthNormalized;

            var color = blinkGradation.Evaluate(t);
            SetColor(color);
        }

        private void SetColor(Color color)
        {
            // Reading the current block first keeps other per-renderer properties already set on
            // it.
            meshRenderer.GetPropertyBlock(matPropertyBlock);
            matPropertyBlock.SetColor(propertyNameId, color);
            meshRenderer.SetPropertyBlock(matPropertyBlock);
        }
    }
}
