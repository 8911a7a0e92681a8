using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Pairs one field item with a growing list of item data. Add appends every entry, duplicates
    /// included, and Container returns a read-only wrapper that reflects later additions.
    /// </summary>
    public class FieldItemContainer
    {
        public FieldItemData Item { get; private set; }
        public IReadOnlyList<ItemData> Container => container.AsReadOnly();

        private readonly List<ItemData> container = new List<ItemData>();

        public FieldItemContainer(FieldItemData item)
        {
            this.Item = item;
        }

        public void Add(ItemData item)
        {
            this.container.Add(item);
        }
    }
}
