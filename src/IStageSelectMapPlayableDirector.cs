/*
 * Plays or stops a sequence and reports through IsFinish whether it is done.
 */
using UnityEngine;

namespace Gardador.SBW
{

    public interface IStageSelectMapPlayableDirector
    {
        bool IsFinish { get; }
        void Play();
        void Stop();
    }

}
