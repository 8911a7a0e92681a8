/*
 * Describes a scenario cut by its table collection name and an indexed read-only list of entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{

    public interface IScenarioCut
    {
        string TableCollectionName { get; }
        IReadOnlyList<IScenarioCutEntry> CutEntries { get; }
    }

}
