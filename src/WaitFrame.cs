/*
 * Counts down from waitFrame, one step per execution after starting, and then finishes with
 * success.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 指定したフレーム数が経過するまで待つ
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/WaitFrame")]
    public class WaitFrame : ActionBehaviour
    {
        [SerializeField] private FlexibleInt waitFrame;

        private int frameCount;

        protected override void OnStart()
        {
            frameCount = waitFrame.value;
        }

        protected override void OnExecute()
        {
            frameCount--;
            // Finishing needs the count to drop below zero, so waitFrame 2 finishes on the third
            // execution (1, 0, -1) and 0 finishes on the first.
            if(frameCount < 0)
            {
                FinishExecute(true);

            }
        }
    }
}
