/*
 * Places a RectTransform's anchored position by the main camera's aspect ratio. Positions are set
 * for 16:10, 16:9 and 32:9 and interpolated linearly in between. Sentinel entries at both ends
 * hold the outermost values, so narrower or wider screens clamp to them. A per-axis mask decides
 * which components are overwritten.
 */
using UnityEngine;
using Unity.Mathematics;

namespace Gardador.SBW
{
    public class PositionForAspect : MonoBehaviour
    {
        [System.Serializable]
        public struct AspectSettings
        {
            public bool2 anchoredPositionMask;
            public float2 anchoredPosition;
        }

        const int AspectCount = 3;

        public bool2 mask;

        public float2 steamDeck;
        public float2 normal;
        public float2 ultraWide;

        public bool autoRefresh = true;

        RectTransform rectTransform;

        /// <summary>
        /// Two slots more than the keyed ratios, for the low and high sentinels.
        /// </summary>
        private float[] aspects = new float[AspectCount + 2];
        float2[] anchoredPositions = new float2[AspectCount + 2];

        void OnEnable()
        {
            rectTransform = GetComponent<RectTransform>();

            aspects[0] = -10000;// 要素 0 は比較しない
            aspects[1] = 16f / 10;
            aspects[2] = 16f / 9;
            aspects[3] = 32f / 9;
            aspects[4] = 10000; // 要素 4 は比較しない

            // The position fields are copied only here, so later edits apply after the component
            // is re-enabled.
            anchoredPositions[0] = steamDeck;
            anchoredPositions[1] = steamDeck;
            anchoredPositions[2] = normal;
            anchoredPositions[3] = ultraWide;
            anchoredPositions[4] = ultraWide;

            if (autoRefresh)
            {
                Refresh();
            }
        }

        public void Refresh()
        {
            // アスペクト比を判定し、設定すべき項目を検索
            Camera camera = Camera.main;
            if (camera == null) { return; }

            float aspect = camera.aspect;
            // Example: aspect 2.0 stops at i = 3 (32/9), giving index 2. Then t = (2 - 1.778) /
            // (3.556 - 1.778), about 0.125, mostly the normal position.
            int aspectIndex = 0;
            for (int i = 0; i < aspects.Length; i++)
            {
                // The first bound at or above the aspect, with a 0.001 tolerance, ends the
                // interpolation segment.
                if (aspect < aspects[i] + 0.001f)
                {
                    aspectIndex = i - 1;
                    break;
                }
            }

            // 要素0と4は補完用だからクランプ
            aspectIndex = math.clamp(aspectIndex, 0, aspects.Length - 2);

            float t = Mathf.InverseLerp(aspects[aspectIndex], aspects[aspectIndex + 1], aspect);
            float2 value = math.lerp(anchoredPositions[aspectIndex], anchoredPositions[aspectIndex + 1], t);

            // select : if( mask[i] == true) left else right
            value = math.select(rectTransform.anchoredPosition, value, mask);
            rectTransform.anchoredPosition = value;
        }
    }
}
