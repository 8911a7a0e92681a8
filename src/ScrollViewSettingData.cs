/*
 * Asset holding one duration value for scroll views, set in the inspector and read through
 * IScrollViewSettingData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "ScrollViewSettingData", menuName = "Gardador/SBW/ScrollViewSettingData")]
    public class ScrollViewSettingData : ScriptableObject, IScrollViewSettingData
    {
        [SerializeField] private float duration;

        public float Duration => duration;
    }
}
