/*
 * Asset that chooses which world and stage the standalone stage test loads, together with that
 * stage's spreadsheet table and area bindings, all exposed through read-only properties.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 単体ステージテスト環境で使用するパラメータ
    /// </summary>
    [CreateAssetMenu(menuName = "SnowBros/Settings/StandaloneStageTestEnvironment")]
    public class StandaloneStageTestEnvironmentSettings : ScriptableObject
    {
        public int World => world;
        public int Stage => stage;
        public StageStructureExcelTable ExcelTableData => excelTableData;
        public AreaPrefabBinding[] AreaBindings => areaBindings;

        [SerializeField]
        private int world;
        [SerializeField]
        private int stage;
        [SerializeField]
        private StageStructureExcelTable excelTableData;
        [SerializeField]
        private AreaPrefabBinding[] areaBindings;
    }
}
