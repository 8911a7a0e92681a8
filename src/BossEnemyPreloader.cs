/*
 * Registers itself with the area preloader repository on Start and unregisters on destroy. It
 * reports a load flag that starts false and is set only from outside through SetPreLoadComplete.
 */
using Zenject;
using UnityEngine;

namespace Gardador.SBW
{
    public class BossEnemyPreloader: MonoBehaviour, IAreaObjectPreloader,IBossEnemyPreloader
    {
        bool loadComplete;
        [Inject] IAreaObjectPreloaderRepository repository;
        private void Start()
        {
            repository.Add(this);
        }
        
        private void OnDestroy()
        {
            repository.Remove(this);
        }

        public void SetPreLoadComplete(bool complete)
        {
            this.loadComplete = complete;
        }
        
        public bool IsLoadComplete()
        {
            return loadComplete;
        }
    }
}
