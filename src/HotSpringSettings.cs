/*
 * Exposes a single heal interval from an editor asset through IHotSpringSettings. The field has no
 * initializer, so a new asset starts at 0 until it is set in the inspector.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Gimmicks/HotSpring")]
    public class HotSpringSettings : ScriptableObject, IHotSpringSettings
    {
        [SerializeField]
        [Header("回復までの所要インターバル")]
        private float healInterval;

        public float HealInterval
        {
            get
            {
                return healInterval;
            }
        }
    }
}
