/*
 * Turns shadow casting off on every listed renderer while the shared condition reports frozen, and
 * back on when it does not. Only changes pass the filter, and the current value is applied at
 * Start, so shadows begin switched on.
 */
using UniRx;
using UnityEngine;
using UnityEngine.Rendering;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     凍らせた障害物の影を制御する
    /// </summary>
    public class FreezableObstacleShadowPresenter : MonoBehaviour
    {
        [SerializeField] private Renderer[] shadowRenderers;

        [Inject] private IFreezableObstacleCondition condition;

        private void Start()
        {
            condition.IsFrozen.DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(isFrozen =>
                {
                    var mode = isFrozen ? ShadowCastingMode.Off : ShadowCastingMode.On;
                    foreach (var item in shadowRenderers)
                    {
                        item.shadowCastingMode = mode;
                    }
                });
        }
    }
}
