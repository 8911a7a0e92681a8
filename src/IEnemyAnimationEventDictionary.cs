/*
 * Registers enemy animation event contents and executes a Unity AnimationEvent with a given
 * transform.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyAnimationEventDictionary
    {
        public void AddContents(EnemyAnimationEventContent eventContent);
        
        public void ExecuteAnimationEvent(AnimationEvent animationEvent, Transform transform);
    }
}
