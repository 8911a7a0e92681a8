/*
 * Every frame, copies a source RectTransform's sizeDelta onto a destination for each axis that is
 * switched on. It adds a margin on both sides and never goes below the axis minimum; axes that are
 * switched off keep the destination's current value.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// UIのサイズをコピーする
    /// 同期元が同期先より小さい場合にminWidth,minHeightのサイズよりも小さくならない制限があります
    /// </summary>
    public class UISizeSynchronizer : MonoBehaviour
    {
        [SerializeField]
        private RectTransform source;
        [SerializeField]
        private RectTransform dest;
        [SerializeField]
        private bool isSyncWidth;
        [SerializeField]
        private bool isSyncHeight;
        [SerializeField]
        private float minWidth;
        [SerializeField]
        private float minHeight;
        [SerializeField]
        private float horizontalMargin;
        [SerializeField]
        private float verticalMargin;

        private void Update()
        {
            var sourceSize = source.sizeDelta;
            var destSize = dest.sizeDelta;

            var width = destSize.x;

            // 水平方向のサイズを同期する場合
            if (isSyncWidth)
            {
                // Example: a source width of 200 with margin 10 and minWidth 250 gives max(220,
                // 250) = 250, while a source width of 300 gives 320.
                width = Mathf.Max(sourceSize.x + horizontalMargin * 2, minWidth);
            }

            var height = destSize.y;

            // 垂直方向のサイズを同期する場合
            if (isSyncHeight)
            {
                height = Mathf.Max(sourceSize.y + verticalMargin * 2, minHeight);
            }

            dest.sizeDelta = new Vector2(width, height);
        }
    }
}
