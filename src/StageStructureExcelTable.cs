using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ステージ構成表
    /// </summary>
    [ExcelAsset]
    public class StageStructureExcelTable : ScriptableObject
    {
        /// <summary>Warldナンバー</summary>
        public int World => Header[0].world;
        /// <summary>ステージナンバー</summary>
        public int Stage => Header[0].stage;
        /// <summary>ステージタイムリミット</summary>
        public float TimeLimit => Header[0].timeLimit;
        /// <summary>ステージヘッダーの一覧</summary>
        public List<StageHeaderExcelRow> Header = new List<StageHeaderExcelRow>();
        /// <summary>ステージポータル情報一覧</summary>
        public List<StagePortalExcelRow> PortalList = new List<StagePortalExcelRow>();
        /// <summary>ステージミッション情報一覧</summary>
        public List<StageMissionExcelRow> MissionList = new List<StageMissionExcelRow>();
    }
}
