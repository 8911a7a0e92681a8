/*
 * Keeps at most one player-placed ice trap alive at a time. Spawn breaks any earlier trap, then
 * instantiates a new trap and a one-off spawn effect. The area-finished stream destroys whatever
 * trap is still held. Both paths clear currentTrap, so neither acts on a trap the other has
 * already removed.
 */
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
    public class PlayerIceTrapSpawner : MonoBehaviour
    {
        [SerializeField]
        private IceTrap prefab;

        [SerializeField]
        private GameObject spawnEffectPrefab;

        [Inject]
        private IAreaSequenceEvent areaSequenceEvent;

        /// <summary>
        /// The one live trap; null when none is placed, or after it was broken or removed.
        /// </summary>
        private IceTrap currentTrap;

        public void Spawn(Vector3 position, Quaternion rotation)
        {
            DestroyPrev();
            currentTrap = Instantiate(prefab, position, rotation);
            // The effect uses the prefab's own rotation rather than the trap's, and no reference
            // to it is kept here.
            Instantiate(spawnEffectPrefab, position, spawnEffectPrefab.transform.rotation);
        }

        private void Start()
        {
            //エリアが終了したら、設置したトラップを自動的に削除する
            areaSequenceEvent.OnAreaFinished
                .TakeUntilDestroy(this)
                .Where(_ => currentTrap != null)
                .Subscribe(_ =>
                {
                    Destroy(currentTrap.gameObject);
                    currentTrap = null;
                });
        }

        private void DestroyPrev()
        {
            if (currentTrap != null)
            {
                currentTrap.Break();
                currentTrap = null;
            }
        }
    }
}
