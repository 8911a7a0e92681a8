/*
 * UniRx object pool that creates pop-up texts under a fixed parent and initializes each new one
 * with the canvas, so every pooled text can position itself.
 */
using UniRx.Toolkit;
using UnityEngine;

namespace Gardador.SBW
{
    public class PopUpTextPool : ObjectPool<IngamePopUpText>
    {
        private IngamePopUpText prefab;
        private Transform parent;
        private Canvas canvas;

        public PopUpTextPool(IngamePopUpText prefab, Transform parent, Canvas canvas)
        {
            this.prefab = prefab;
            this.parent = parent;
            this.canvas = canvas;
        }

        protected override IngamePopUpText CreateInstance()
        {
            // A new instance is initialized with the canvas before the pool hands it out.
            var instance = Object.Instantiate(prefab, parent);
            instance.Initialize(canvas);
            return instance;
        }
    }
}
