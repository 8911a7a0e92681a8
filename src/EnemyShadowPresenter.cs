/*
 * Hides the shadow projector object while the enemy is frozen and shows it again on unfreeze, with
 * both subscriptions tied to this object's lifetime.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyShadowPresenter : MonoBehaviour
    {
        [SerializeField]
        private GameObject projector;

        [Inject]
        private IEnemyFreezable enemyFreezable;

        private void Start()
        {
            enemyFreezable.OnFreeze()
                .Subscribe(_ =>
                {
                    projector.SetActive(false);
                })
                .AddTo(this);

            enemyFreezable.OnUnfreeze()
                .Subscribe(_ =>
                {
                    projector.SetActive(true);
                }).AddTo(this);
        }
    }
}
