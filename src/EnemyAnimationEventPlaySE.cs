/*
 * Plays a 3D sound through Master Audio at the target's position; when no sound name is set, the
 * asset's own name is used as the sound name.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "Gardador/SBW/" + nameof(EnemyAnimationEventPlaySE))]
    public class EnemyAnimationEventPlaySE : EnemyAnimationEventBase
    {
        [SerializeField]
        private string se = null;

        public override void Execute(AnimationEvent animationEvent, Transform tr)
        {
            MasterAudio.PlaySound3DAtVector3AndForget(string.IsNullOrEmpty(se) ? name : se, tr.position);
        }
    }
}
