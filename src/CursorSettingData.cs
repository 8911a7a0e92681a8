/*
 * Holds one editor-set float duration for the cursor and exposes it read-only through
 * ICursorSettingData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "CursorSettingData", menuName = "Gardador/SBW/CursorSettingData")]
    public class CursorSettingData : ScriptableObject, ICursorSettingData
    {
        public float Duration => duration;
        
        [SerializeField] private float duration;
    }
}
