/*
 * Declares a cursor that moves to a target transform and can be completed, plus settings data
 * supplying its float duration.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface ICursor
    {
        void SetPosition(Transform target);
        void Complete();
    }

    public interface ICursorSettingData
    {
        float Duration { get; }
    }
}
