/*
 * Snapshots a CinemachineBrain's time-scale flag and its update and blend update methods at
 * construction. IgnoreTimeScale then switches the brain to unscaled LateUpdate, and Reset puts the
 * captured values back.
 */
using Cinemachine;

namespace Gardador.SBW
{
    public class CinemachineBrainSetting
    {
        private CinemachineBrain brain;
        private bool isIgnoreTimaScale;
        private CinemachineBrain.UpdateMethod updateMethod;
        private CinemachineBrain.BrainUpdateMethod blendMethod;

        /// <summary> 戻すための値を保存する </summary>
        public CinemachineBrainSetting(CinemachineBrain brain)
        {
            // Values are captured only here, so Reset also overwrites any change made to the brain
            // after construction, not just the one made by IgnoreTimeScale.
            this.brain = brain;
            isIgnoreTimaScale = brain.m_IgnoreTimeScale;
            updateMethod = brain.m_UpdateMethod;
            blendMethod = brain.m_BlendUpdateMethod;
        }

        /// <summary> 保存済みの値にもどす </summary>
        public void Reset()
        {
            brain.m_IgnoreTimeScale = isIgnoreTimaScale;
            brain.m_UpdateMethod = updateMethod;
            brain.m_BlendUpdateMethod = blendMethod;
        }

        /// <summary> Timescaleの影響を受けずかつLateUpdateで更新する設定に変更 </summary>
        public void IgnoreTimeScale()
        {
            brain.m_IgnoreTimeScale = true;
            brain.m_UpdateMethod = CinemachineBrain.UpdateMethod.LateUpdate;
            brain.m_BlendUpdateMethod = CinemachineBrain.BrainUpdateMethod.LateUpdate;
        }
    }
}
