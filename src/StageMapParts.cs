/*
 * One area tile of the stage map. It holds its area number, its icon image, its portal connection
 * points, and the world bounds used to place the player icon on it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Gardador.SBW
{
    public class StageMapParts : MonoBehaviour,IStageMapPartsSetter
    {
        public Transform Transform => transform;
        public Transform PlayerIconPoint => playerIconPoint;
        public int Area => area;

        [SerializeField]
        private int area = default;
        [SerializeField]
        private Image image = default;
        [SerializeField]
        private List<PortalConnectionPoint> portals = default;
        [SerializeField]
        private Transform playerIconPoint = default;
        [SerializeField]
        private Bounds areaBounds = default;

        public void SetArea(int area)
        {
            this.area = area;
        }

        /// <summary>
        /// SetNativeSize resizes the rect to the sprite, which changes the scale that
        /// GetIconPosition uses.
        /// </summary>
        public void SetIcon(Sprite icon)
        {
            image.sprite = icon;
            image.SetNativeSize();
        }

        public void SetColor(Color color)
        {
            image.color = color;
        }

        public void SetAreaBounds(Bounds bounds)
        {
            areaBounds = bounds;
        }

        /// <summary>
        /// Maps a world position into the image's local UI space. It takes the offset from the
        /// bounds center on the X–Z plane and divides it by the longer horizontal side, so both
        /// axes share one scale. For example, center x 10 and z 20, sizes 40 and 20, and a player
        /// at x 30, z 20 give (0.5, 0). With a 200 by 100 image that becomes (100, 0) plus the
        /// image's local position.
        /// </summary>
        public Vector2 GetIconPosition(Vector3 areaPlayerPos)
        {
            var center = areaBounds.center;
            center.y = 0f;

            var playerPos2 = areaPlayerPos;
            playerPos2.y = 0f;
            var diff = playerPos2 - center;

            var longestSide = Mathf.Max(areaBounds.size.x, areaBounds.size.z);

            Vector2 iconPosPercent = new Vector2(diff.x / longestSide, diff.z / longestSide);

            // NOTE: 常に Centerピボットのサイズになるので
            var rectSize = image.rectTransform.sizeDelta;
            
            return new Vector2(rectSize.x * iconPosPercent.x, rectSize.y * iconPosPercent.y)
                + (Vector2)image.rectTransform.localPosition;
        }

        public void AddPortalPoint(PortalConnectionPoint point)
        {
            portals.Add(point);
        }

        /// <summary>
        /// Returns the first point with a matching address, or null; a duplicate added later is
        /// never returned.
        /// </summary>
        public PortalConnectionPoint GetPortalConnectionPoint(PortalAddress address)
        {
            return portals.Where(x => x.Address == address).FirstOrDefault();
        }
    }
}
