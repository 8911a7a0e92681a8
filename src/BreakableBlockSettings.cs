/*
 * Holds two designer-tuned durations for a breakable block in an editor asset and exposes them
 * read-only through IBreakableBlockSettings. Both values default to 5 when a new asset is created.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Gimmicks/BreakableBlock")]
    public class BreakableBlockSettings : ScriptableObject, IBreakableBlockSettings
    {
        [SerializeField]
        [Header("乗ってから壊れるまでの時間")]
        private float breakTime = 5f;

        [SerializeField]
        [Header("壊れてから復活するまでの時間")]
        private float respawnInterval = 5f;

        public float BreakTime
        {
            get
            {
                return breakTime;
            }
        }

        public float RespawnInterval
        {
            get
            {
                return respawnInterval;
            }
        }
    }
}
