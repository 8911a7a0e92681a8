/*
 * An item inventory of field item containers, added either as a whole container or as an item and
 * count, with a stream for consumed items.
 */
using System;
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IPlayerFieldItemInventory : IItemInventory
    {
        IReadOnlyList<FieldItemContainer> ContainerInventory { get; }
        
        /// <summary>フィールドアイテム消費通知</summary>
        IObservable<FieldItemData> OnConsumed { get; }

        // 追加
        void Add(FieldItemContainer container);
        void Add(FieldItemData item, int count);

    }
}
