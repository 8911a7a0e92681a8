/*
 * Pairs a gold box's item IDs with the lottery table used for a replacement white box; the table
 * ID stays null until SetAlternativeBoxTableID is called.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    /// <summary>
    /// 金箱の中身と代替白箱のテーブルID
    /// </summary>
    public class PresentBoxContainer
    {
        /// <summary>
        /// 中身のアイテム
        /// </summary>
        public IEnumerable<ItemID> Items { get; private set; }

        /// <summary>
        /// 代替白箱の抽選テーブルID
        /// </summary>
        public string AlternativeBoxTableID { get; private set; }

        public PresentBoxContainer(IEnumerable<ItemID> ids)
        {
            Items = ids;
        }

        public void SetAlternativeBoxTableID(string id)
        {
            AlternativeBoxTableID = id;
        }
    }
}
