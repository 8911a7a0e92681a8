/*
 * Counts frames over half-second windows of real time and exposes the last window's rate as
 * Current.
 */
using UnityEngine;

namespace Gardador
{
    public class CalculateFPS : MonoBehaviour
    {
        private const float FpsMeasurePeriod = 0.5f;

        public int Current => currentFps;

        private int fpsAccumulator;
        private float fpsNextPeriod;
        private int currentFps;

        private void Start()
        {
            fpsNextPeriod = Time.realtimeSinceStartup + FpsMeasurePeriod;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (!pauseStatus)
            {
                // Resuming moves the window end past the pause, so time spent paused does not
                // close a window at once.
                fpsNextPeriod = Time.realtimeSinceStartup + FpsMeasurePeriod;
            }
        }

        private void Update()
        {
            fpsAccumulator++;

            // Measure frame rate
            if (Time.realtimeSinceStartup > fpsNextPeriod)
            {
                // Frames in the window divided by its length: 30 frames in 0.5 s gives 60.
                currentFps = (int)(fpsAccumulator / FpsMeasurePeriod);
                fpsAccumulator = 0;

                fpsNextPeriod += FpsMeasurePeriod;
            }
        }
    }
}
