/*
 * Shows and hides an equipment name panel, sets its text entry with optional variables, and moves
 * it to a transform over a duration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IEquipmentNamePanel
    {
        void Show();
        void Hide();
        void SetEntry(string entryKey, Dictionary<string, object> localVariables = null);
        void SetPosition(Transform point, float duration);
    }
}
