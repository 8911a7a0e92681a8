/*
 * Spawns pooled bonus icons at world positions. Spawn rents an icon and hooks its finish to return
 * it to the pool. It then sets the text, places the icon relative to this view and plays it. Awake
 * creates the pool with this transform as parent and caches the root canvas, so Spawn needs Awake
 * to have run.
 */
namespace Gardador.SBW
{
    using System.Collections.Generic;
    using UniRx;
    using UniRx.Toolkit;
    using UnityEngine;

    public class KickBackBonusIconPool : ObjectPool<KickBackBonusIcon>
    {
        private KickBackBonusIcon prefab;

        private Transform parent;

        public KickBackBonusIconPool(KickBackBonusIcon prefab, Transform parent)
        {
            this.prefab = prefab;
            this.parent = parent;
        }

        protected override KickBackBonusIcon CreateInstance()
        {
            return Object.Instantiate(this.prefab, this.parent);
        }
    }

    public class KickBackBonusView : MonoBehaviour, IKickBackBonusView
    {
        [SerializeField]
        private KickBackBonusIcon prefab;

        private KickBackBonusIconPool pool;

        private Canvas rootCanvas;

        public void Spawn(Vector3 worldPosition, string entryKey, Dictionary<string, object> localVariables)
        {
            var icon = this.pool.Rent();

            // The subscription lasts only until the icon's GameObject is disabled, so each rental
            // sets up its own return hook.
            icon.OnFinished.TakeUntilDisable(icon.gameObject).Subscribe(_ =>
            {
                this.pool.Return(icon);
            });

            icon.SetEntry(entryKey, localVariables);

            // Icons are parented to this transform, so the converted point is applied as local
            // position.
            icon.transform.localPosition = this.rootCanvas.WorldToLocalPoint(worldPosition);

            icon.Play();
        }

        private void Awake()
        {
            this.pool = new KickBackBonusIconPool(this.prefab, this.transform);
            this.rootCanvas = this.GetComponentInParent<Canvas>().rootCanvas;
        }
    }
}
