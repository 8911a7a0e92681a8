/*
 * Serialized holder for the stage select page: it exposes the world name view and the stage
 * preview through their interfaces, plus two delays that the presenter waits on.
 */
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class StageSelectMapPageView : Page
    {
        [SerializeField] private WorldNameView worldNameView = null;
        [SerializeField] private MiniStageConfirmationView miniStageConfirmationView = null;

        /// <summary>
        /// Seconds waited after submit, before the iris-out. StageStartDelaySeconds is waited after
        /// the iris-out, before the stage loads.
        /// </summary>
        [SerializeField] private float irisInDelaySeconds = 0f;
        [SerializeField] private float stageStartDelaySeconds = 0;

        public IWorldNameViewSetter WorldNameView => worldNameView;
        public IMiniStageConfirmationView MiniStageConfirmationView => miniStageConfirmationView;
        public float IrisInDelaySeconds => irisInDelaySeconds;
        public float StageStartDelaySeconds => stageStartDelaySeconds;
    }
}
