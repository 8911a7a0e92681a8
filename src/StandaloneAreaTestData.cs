/*
 * Stub stage list for the single-area debug scene: every world and stage reports one area, with no
 * scene reference and no stage structure.
 */
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// Debug専用
    /// </summary>
    public class StandaloneAreaTestData : IStageListData
    {
        public int GetAreaCount(int world, int stage)
        {
            return 1;
        }

        public AssetReferenceScene GetScene(int world, int stage, int area)
        {
            return null;
        }

        public StageStructure GetStructure(int world, int stage)
        {
            return null;
        }
    }
}
