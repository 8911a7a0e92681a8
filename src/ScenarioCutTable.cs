/*
 * In Start, groups the serialized entries by cut number into an immutable sorted map, where each
 * cut holds its entries in sort-number order together with the table collection name. It then
 * starts loading the string table and sets LoadCompleted from that load's completion callback.
 * Before Start runs, the map is empty, so CutNumbers yields nothing and GetCut gives null for
 * every number.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    /// <summary>
    /// The lines of a scenario, grouped into cuts by cut number, and the string table their keys
    /// are in. It counts as loaded once that table is.
    /// </summary>
    public class ScenarioCutTable : MonoBehaviour
    {
        [SerializeField] private LocalizedStringTable stringTable = new();
        [SerializeField] private List<Entry> entries = new();

        /// <summary>
        /// Keys stay in ascending order, so cuts listed as 3, 1, 2 come out of CutNumbers as 1, 2,
        /// 3.
        /// </summary>
        private ImmutableSortedDictionary<int, IScenarioCut> cuts = ImmutableSortedDictionary<int, IScenarioCut>.Empty;

        public bool LoadCompleted { get; private set; }

        public string TableCollectionName => stringTable.TableReference.TableCollectionName;

        public IEnumerable<int> CutNumbers => cuts.Keys;

        /// <summary>
        /// Null when no line has that cut number.
        /// </summary>
        public IScenarioCut GetCut(int cutNumber)
        {
            return cuts.TryGetValue(cutNumber, out var cut) ? cut : null;
        }

        private void Start()
        {
            // OrderBy keeps list order among equal sort numbers, so a cut whose entries have sort
            // numbers 5, 1, 5 holds them as 1, then the first 5, then the second; a cut number
            // with no entries never gets a key.
            cuts = entries
                .GroupBy(x => x.CutNumber)
                .ToImmutableSortedDictionary(
                    group => group.Key,
                    group => (IScenarioCut)new Cut(TableCollectionName, group.OrderBy(x => x.SortNumber).ToArray()));

            // The handler ignores the load's status, so LoadCompleted also turns true when the
            // table fails to load; nothing in this class sets it back to false.
            stringTable.GetTableAsync().Completed += _ => LoadCompleted = true;
        }

        [Serializable]
        private class Entry : IScenarioCutEntry
        {
            [SerializeField] private string key;
            [SerializeField] private string speaker;
            [SerializeField] private string voice;
            [SerializeField] private int cutNumber;
            [SerializeField] private int sortNumber;

            public string Key => key;
            public string Speaker => speaker;
            public string Voice => voice;
            public int CutNumber => cutNumber;
            public int SortNumber => sortNumber;
        }

        private class Cut : IScenarioCut
        {
            public Cut(string tableCollectionName, IReadOnlyList<IScenarioCutEntry> cutEntries)
            {
                TableCollectionName = tableCollectionName;
                CutEntries = cutEntries;
            }

            public string TableCollectionName { get; }
            public IReadOnlyList<IScenarioCutEntry> CutEntries { get; }
        }
    }
}
