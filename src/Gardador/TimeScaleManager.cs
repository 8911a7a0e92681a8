/*
 * Collects requested time scales and, every frame, applies the smallest of them to Time.timeScale,
 * or 1 when none are requested.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador
{
    public class TimeScaleManager : SingletonMonoBehaviour<TimeScaleManager>
    {
        private List<float> timeScaleList = new List<float>();

        public void SetupParam()
        {
            timeScaleList.Clear();
        }

        public void AddTimeScale(float scale)
        {
            // Duplicates are kept, so each Add needs its own Remove, and each Remove takes out
            // only one occurrence.
            timeScaleList.Add(scale);
        }

        public void RemoveTimeScale(float scale)
        {
            timeScaleList.Remove(scale);
        }

        void Update()
        {
            if (timeScaleList.Count <= 0)
            {
                Time.timeScale = 1;
                return;
            }

            // A linear minimum search. For example, [1, 0.5, 0.8] gives 0.5.
            var timeScale = timeScaleList[0];
            for (int i = 1; i < timeScaleList.Count; i++)
            {
                if (timeScale > timeScaleList[i])
                {
                    timeScale = timeScaleList[i];
                }
            }

            Time.timeScale = timeScale;
        }
    }
}
