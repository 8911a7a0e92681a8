/*
 * Declares a navigator that is driven with an ILocomotorAgent. It has start, update and finalize
 * hooks and a step before the character update. Its velocity and rotation updates take the current
 * value with deltaTime and return the new one, and a completion check reports whether navigation
 * has finished.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEnemyAgentNavigator
    {
        void NavigationStart(ILocomotorAgent agent);
        void NavigationUpdate(ILocomotorAgent agent);
        void NavigationFinalize(ILocomotorAgent agent);
        void BeforeCharacterUpdate(ILocomotorAgent agent, float deltaTime);
        Vector3 NavigationUpdateVelocity(ILocomotorAgent agent, float deltaTime, Vector3 currentVelocity);
        Quaternion NavigationUpdateRotation(ILocomotorAgent agent, float deltaTime, Quaternion currentRotation);

        /// <summary>
        /// ナビゲーションが完了したかどうか、ナビゲーター内で判定できるかどうか
        /// </summary>
        /// <returns>true: 判定完了, false: 継続中</returns>
        bool NavigationCompleted(ILocomotorAgent agent);
    }
}
