/*
 * Indexes present box lot tables by ID at construction and draws items from them. Lottery makes
 * one draw for each unit of the table's SpawnCount, each through the table's own Lottery. A null,
 * empty or unknown ID returns an empty array.
 */
using System;
using System.Collections.Generic;
using Zenject;

namespace Gardador.SBW
{
    public class PresentBoxTableRepository : IPresentBoxTableRepository
    {
        private readonly Dictionary<string, PresentBoxLotTable> dictionary = new Dictionary<string, PresentBoxLotTable>();
        private IPresentBoxLotTableData lotTable;

        [Inject]
        public PresentBoxTableRepository(IPresentBoxLotTableData lotTable)
        {
            this.lotTable = lotTable;

            foreach (var table in lotTable.Tables)
            {
                // Duplicate table IDs make Dictionary.Add throw during construction.
                dictionary.Add(table.ID, table);
            }
        }

        public ItemID[] Lottery(string tableID)
        {
            if (string.IsNullOrEmpty(tableID))
            {
                return Array.Empty<ItemID>();
            }

            if (!dictionary.TryGetValue(tableID, out var table))
            {
                return Array.Empty<ItemID>();
            }

            int spawnCount = table.SpawnCount;
            // A SpawnCount of 0 gives an empty array; a negative count throws when the array is
            // created.
            var itemArray = new ItemID[spawnCount];

            for (int i = 0; i < spawnCount; i++)
            {
                itemArray[i] = table.Lottery();
            }

            return itemArray;
        }
    }
}
