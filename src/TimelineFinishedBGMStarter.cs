using UnityEngine;
using UnityEngine.Playables;

namespace Gardador.SBW
{
    /// <summary>
    /// When the watched timeline finishes, it starts the assigned BGMStarter.
    /// </summary>
    public class TimelineFinishedBGMStarter : TimelineFinishedActionBase
    {
        [SerializeField]
        BGMStarter bgmStarter;

        override public void OnFinish()
        {
            bgmStarter.Play();
        }

    }
}
