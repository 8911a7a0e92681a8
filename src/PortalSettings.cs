/*
 * Inspector-tuned portal timings exposed read-only through IPortalSettings. The warp-ready and
 * goal-ready waits have no code default, so they are 0 unless the asset sets them; the unlock wait
 * defaults to 1.5.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Portal")]
    public class PortalSettings : ScriptableObject, IPortalSettings
    {
        [SerializeField, Header("ワープ可能になるまでの待機時間")]
        private float warpReadyDuration;
        
        [SerializeField, Header("ゴールゲージが溜まるまでの待機時間")]
        private float goalReadyDuration;

        [SerializeField, Header("開錠演出待ち時間")]
        private float unlockWaitTime = 1.5f;

        public float WarpReadyDuration => warpReadyDuration;
        public float GoalReadyDuration => goalReadyDuration;
        public float UnlockWaitTime => unlockWaitTime;
    }
}
