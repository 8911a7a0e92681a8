/*
 * Picks spawn points on the ground around a centre. Awake builds a square grid of cell offsets,
 * sized by whether the game is multiplayer. GetPoints sphere-casts down from those cells in
 * shuffled order and collects hit points until it has enough. When too few cells hit, it pads the
 * result with repeats of points already found.
 */
using System.Collections.Generic;
using System.Linq;
using Gardador.SBW;
using UnityEngine;
using Zenject;

/// <summary>
/// プレイヤーが立っている地面のマスを返すクラス
/// </summary>
public class GroundedCellPointResolver : MonoBehaviour
{
    [System.Serializable]
    public class Iteration
    {
        [SerializeField] private int horizontal;
        [SerializeField] private int vertical;

        public int Horizontal => horizontal;
        public int Vertical => vertical;
    }

    [SerializeField] private float gridCellSize;
    [SerializeField] private Iteration iterationForSinglePlay;
    [SerializeField] private Iteration iterationForMultiPlay;
    [SerializeField] private Vector3 raycastOffset;
    [SerializeField] private float raycastDistance;
    [SerializeField] private LayerMask targetLayers;

    [Inject] private IGameState gameState;

    private List<Vector3> cellList = new List<Vector3>();
    private List<Vector3> spanwPoints = new List<Vector3>();

    /// <summary>
    /// 任意のスポーン数分のポイントを返す
    /// </summary>
    /// <param name="center"></param>
    /// <param name="spawnCount"></param>
    /// <returns></returns>
    public Vector3[] GetPoints(Vector3 center, int spawnCount)
    {
        // The list is reused across calls, so each call starts from empty.
        spanwPoints.Clear();

        // The count is checked before each cast, so a spawnCount of zero or less returns an empty
        // array whenever the grid has cells.
        foreach (var cell in cellList.Shuffle())
        {
            // 指定数だけスポーン地点が取れたらブレイク
            if (spawnCount <= spanwPoints.Count)
                return spanwPoints.ToArray();

            // The sphere's radius is half a cell and it starts at the cell offset plus center plus
            // raycastOffset; only targetLayers count, and triggers are ignored.
            if(Physics.SphereCast(cell + center + raycastOffset, gridCellSize / 2f, Vector3.down, out RaycastHit hit,
                raycastDistance, targetLayers, QueryTriggerInteraction.Ignore))
            {
                spanwPoints.Add(hit.point);
            }
        }

        // 有効なスポーン地点が取れなければ、中心地にスポーンさせておく
        if(!spanwPoints.Any())
            return new Vector3[] { center };


        {
            // 何らかの理由でスポーンポイント数が足らなければもう一周する
            var loopCount = spawnCount - spanwPoints.Count;
            // Reached only when at least one point was hit; with no hits, the single-element
            // centre array above is returned whatever spawnCount is. Example: spawnCount 4 with 2
            // hits adds 2 entries taken from the found points, giving 4.
            for (int i = 0; i < loopCount; i++)
            {
                spanwPoints.Add(Gardador.Extenstions.GetRandom(spanwPoints));
            }
        }

        return spanwPoints.ToArray();
    }

    private void Awake()
    {
        // The grid size is fixed here from IsMultiPlay, so later changes in player count do not
        // resize it.
        var iteration = gameState.IsMultiPlay() ? iterationForMultiPlay : iterationForSinglePlay;
        // Example: Horizontal 1, Vertical 1 and cell size 2 give a lower-left offset of (-2, 0,
        // -2) and a 3 by 3 grid with x and z in -2, 0, 2, centred on the origin.
        Vector3 lowerLeftCellPos = new Vector3(-iteration.Horizontal * gridCellSize, 0f, -iteration.Vertical * gridCellSize);

        for (int y = 0; y < iteration.Vertical * 2 + 1; y++)
        {
            for (int x = 0; x < iteration.Horizontal * 2 + 1; x++)
            {
                Vector3 cellPos = new Vector3(x * gridCellSize, 0f, y * gridCellSize) + lowerLeftCellPos;
                cellList.Add(cellPos);
            }
        }
    }
}
