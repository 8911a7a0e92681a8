/*
 * Draws lines from a fixed pool of LineRenderers. Each Draw call takes the next unused renderer. A
 * coroutine started in Start hides all of them and rewinds the index at the end of every frame, so
 * callers must draw again each frame to keep lines visible.
 */
using System.Collections;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーの[滑りまでの線]を描画するクラス
    /// </summary>
    public class PredictionLineDrawer : MonoBehaviour
    {
        [SerializeField] protected LineRenderer[] lines;

        protected int index = 0;

        public bool Draw(Vector3[] positions, float width = 0.5f)
        {
            // Once every renderer has been used this frame, further lines are dropped and the
            // false return tells the caller.
            if (index >= lines.Length)
            {
                return false;
            }
            var line = lines[index];

            line.startWidth = width;
            line.endWidth = width;
            line.positionCount = positions.Length;
            line.SetPositions(positions);

            line.gameObject.SetActive(true);

            index++;

            return true;
        }

        protected void Start()
        {
            StartCoroutine(ClearOnEndOfFrame());
        }

        protected IEnumerator ClearOnEndOfFrame()
        {
            var waiter = new WaitForEndOfFrame();
            while (true)
            {
                yield return waiter;

                // 毎フレーム終わりまで待ち、盤面をクリアする
                Clear();
            }
        }

        protected void Clear()
        {
            foreach (var line in lines)
            {
                line.gameObject.SetActive(false);
            }
            index = 0;
        }

        /// <summary>
        /// 初期セットアップ。エディタから呼ばれる 
        /// </summary>
        protected void EditorSetUp()
        {
            lines = GetComponentsInChildren<LineRenderer>();
        }
    }
}
