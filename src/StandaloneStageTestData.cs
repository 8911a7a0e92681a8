/*
 * Stage list data for the single-stage debug scene, built from inspector settings. Every method
 * ignores its world and stage arguments.
 */
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    public class StandaloneStageTestData : IStageListData
    {
        private readonly AreaPrefabBinding[] bindings;
        private readonly StageStructureExcelTable excelTable;

        public StandaloneStageTestData(AreaPrefabBinding[] bindings, StageStructureExcelTable excelTable)
        {
            this.bindings = bindings;
            this.excelTable = excelTable;
        }

        public int GetAreaCount(int world, int stage)
        {
            // The area count is the number of bindings, whatever area numbers they carry; three
            // bindings mean three areas.
            return bindings.Length;
        }

        public AssetReferenceScene GetScene(int world, int stage, int area)
        {
            // There is no scene reference because areas here are prefabs that the stage test
            // loader instantiates.
            return null;
        }

        public StageStructure GetStructure(int world, int stage)
        {
            var structure = StageListData.ConvertTableToData(excelTable);
            return structure;
        }
    }
}
