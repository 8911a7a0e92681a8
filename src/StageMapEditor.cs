/*
 * Holds the serialized setup for building stage map assets: the capture camera, the map data
 * assets, the prefabs for map pieces, portal lines, points and goal markers, and the world and
 * stage to work on. Only fields are declared here.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class StageMapEditor : MonoBehaviour
    {
        /// <summary>
        /// Asset folder paths for generated sprites and map prefabs.
        /// </summary>
        private static readonly string SpriteExportPath = "Assets/Gardador-SBW/Texturers/StageMapEditor";
        private static readonly string MapPrefabExportPath = "Assets/Gardador-SBW/Prefabs/StageMap";
        [SerializeField] private Camera mapCamera;
        [SerializeField] private StageMapMasterData stageMapMasterData;
        [SerializeField] private StageMapEditorData mapEditorData;
        [SerializeField] private StageListData stageListData;
        [SerializeField] private Transform canvasRoot;
        [SerializeField] private StageMap mapPrefab;
        [SerializeField] private StageMapParts mapPartsPrefab;
        [SerializeField] private StageMapPortalLine portalLinePrefab;
        [SerializeField] private PortalConnectionPoint portalPointPrefab;
        [SerializeField] private StageMapGoalMarker portalGoalPrefab;
        [SerializeField, Tooltip("縮尺[1mに対してのpixel幅]")] private float scaleUnit = 5f;
        [SerializeField, Tooltip("各エリア画像撮影時の余白")] private int space = 8;
        [SerializeField] private int targetWorld;
        [SerializeField] private int targetStage;
        [SerializeField] private GameObject variantMapObject;
        [SerializeField] private Vector2Int postCaptureGameViewSize;
        /// <summary>
        /// Not serialized, so it does not persist in the scene or prefab.
        /// </summary>
        private StageMap generatedMap;
        private ScreenCapture screenCapture = new ScreenCapture();
    }
}
