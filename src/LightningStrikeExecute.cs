/*
 * Action that triggers a lightning strike at a list of points with a given circle size, and fails
 * when there are no points. Effects are prepared once at awake for the configured number of
 * simultaneous occurrences.
 */
using UnityEngine;
using Arbor.BehaviourTree;
using Zenject;
using Arbor;
using System.Collections.Generic;
using System;

namespace Gardador.SBW
{
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/LightningStrikeExecute")]
    public class LightningStrikeExecute : ActionBehaviour
    {
        [SerializeField]
        private FlexibleField<LightningStrike> lightningStrike;

        [SerializeField]
        private FlexibleInt numberOfSimultaneousOccurrences = new FlexibleInt(1);

        [SerializeField]
        private FlexibleField<IList<Vector3>> points;

        [SerializeField]
        private FlexibleFloat circleSize;

        /// <summary>
        /// Reused buffer that is resized to the input count on every execute.
        /// </summary>
        Vector3[] pointArray = new Vector3[4];

        protected override void OnAwake()
        {
            lightningStrike.value.SpawnEffects(numberOfSimultaneousOccurrences.value);
        }

        protected override void OnExecute()
        {
            IList<Vector3> pointsValue = points.value;
            Array.Resize(ref pointArray, pointsValue.Count);

            for (int i = 0; i < pointsValue.Count; i++)
            {
                pointArray[i] = pointsValue[i];
            }

            // An empty list of points finishes with failure without calling Execute.
            if (pointArray.Length == 0)
            {
                FinishExecute(false);
                return;
            }
            lightningStrike.value.Execute(pointArray, circleSize.value);
            FinishExecute(true);
        }
    }
}
