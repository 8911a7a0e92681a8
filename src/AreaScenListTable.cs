/*
 * Spreadsheet import shapes for the scene list: each row names a scene for one world, stage and
 * area, and the table asset holds those rows as a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// アセット参照を持つシーン一覧表 操作行クラス
    /// </summary>
    [Serializable]
    public class AreaSceneExcelRow
    {
        public int world;
        public int stage;
        public int area;
        public string sceneName;
    }

    /// <summary>
    /// アセット参照を持つシーン一覧表 操作テーブルクラス
    /// </summary>
    [ExcelAsset]
    public class AreaSceneExcelTable : ScriptableObject
    {
        public List<AreaSceneExcelRow> SceneList = new List<AreaSceneExcelRow>();
    }
}
