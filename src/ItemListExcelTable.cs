/*
 * Asset holding the imported item rows, with one list per category; these categories match the
 * per-category arrays of ItemListData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// アイテム情報のエクセルに対応するアセット
    /// </summary>
    [ExcelAsset]
    public class ItemListExcelTable : ScriptableObject
    {
        /// <summary>
        /// Each list starts empty rather than null, so a category without rows simply iterates
        /// nothing.
        /// </summary>
        public List<FieldItemExcelRow> FieldItemList = new List<FieldItemExcelRow>();
        public List<AbilityItemExcelRow> AbilityItemList = new List<AbilityItemExcelRow>();
        public List<EquipmentItemExcelRow> EquipmentItemList = new List<EquipmentItemExcelRow>();
        public List<TreasureItemExcelRow> TreasureItemList = new List<TreasureItemExcelRow>();
        public List<PictureItemExcelRow> PictureItemList = new List<PictureItemExcelRow>();
        public List<SoundItemExcelRow> SoundItemList = new List<SoundItemExcelRow>();
        public List<MovieItemExcelRow> MovieItemList = new List<MovieItemExcelRow>();
    }
}
