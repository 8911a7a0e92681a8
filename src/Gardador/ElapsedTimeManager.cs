/*
 * Measures real time elapsed since Start or the last ResetStartTime call, unaffected by time
 * scale.
 */
namespace Gardador
{
    public class ElapsedTimeManager : SingletonMonoBehaviour<ElapsedTimeManager>
    {
        float startTime;

        public void Start()
        {
            ResetStartTime();
        }

        public void ResetStartTime()
        {
            startTime = UnityEngine.Time.realtimeSinceStartup;
        }

        /// <summary>
        /// 経過時間を返します
        /// </summary>
        public float GetTime()
        {
            // Before Start runs, startTime is zero, so this returns the time since launch.
            return UnityEngine.Time.realtimeSinceStartup - startTime;
        }
    }
}
