/*
 * Pairs a world, stage and area number with an addressable scene reference; other code sets the
 * values only through the constructor and reads them through read-only properties.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    /// <summary>
    /// ワールド番号、ステージ番号、エリア番号とシーンをひとまとめにしたデータ
    /// </summary>
    [Serializable]
    public class AreaSceneData
    {
        public int World => world;
        public int Stage => stage;
        public int Area => area;
        public AssetReferenceScene Scene => scene;

        public AreaSceneData(int world, int stage, int area, AssetReferenceScene scene)
        {
            this.world = world;
            this.stage = stage;
            this.area = area;
            this.scene = scene;
        }

        /// <summary>
        /// The private SerializeField fields let Unity save and load the values while other code
        /// can only read them.
        /// </summary>
        [SerializeField]
        private int world;
        [SerializeField]
        private int stage;
        [SerializeField]
        private int area;
        [SerializeField]
        private AssetReferenceScene scene;
    }
}
