/*
 * Owns the pop-up text pool for this part of the UI and hands out and takes back instances on
 * request. The pool is created in Awake and filled ahead of time in Start.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class IngamePopUpTextSpawner : MonoBehaviour, IIngamePopUpTextSpawner
    {
        [SerializeField] private IngamePopUpText prefab;

        private PopUpTextPool pool;

        public IngamePopUpText Rent()
        {
            return pool.Rent();
        }

        public void Return(IngamePopUpText popUpText)
        {
            pool.Return(popUpText);
        }

        #region private

        private void Awake()
        {
            // The root canvas is the one pop-ups use to turn world points into UI positions.
            var canvas = GetComponentInParent<Canvas>().rootCanvas;
            pool = new PopUpTextPool(prefab, transform, canvas);
        }

        private void Start()
        {
            // あらかじめ一定数生成して使う
            pool.PreloadAsync(10, 1)
                .TakeUntilDestroy(this)
                .Subscribe();
        }

        #endregion
    }
}
