/*
 * Checkpoint pickup that fires once when a Player-tagged collider enters while the game state is
 * Playing. It notifies the injected checkpoint enter event, spawns the effect prefab and plays the
 * sound, then destroys itself.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// Check point that players touch to increment
    /// </summary>
    public class CheckPointObject : MonoBehaviour, ICheckPoint
    {
        [SerializeField] private GameObject effectPrefab;
        [SerializeField] private TriggerEventObserver triggerEvent;

        [SerializeField, SoundGroup] private string enterSE;

        [Inject] private ICheckPointEnterEventTrigger symbolEnterEvent;
        [Inject] private IGameState gameState;

        private void Start()
        {
            // Entries outside the Playing state are dropped, and the checkpoint stays in place for
            // a later entry.
            triggerEvent.OnEnter
                .TakeUntilDestroy(this)
                .Where(_ => gameState.Current.Value == GameState.Playing)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(_ =>
                {
                    symbolEnterEvent.Notify(this);
                    // The effect keeps the prefab's own rotation rather than taking the
                    // checkpoint's.
                    Instantiate(effectPrefab, transform.position, effectPrefab.transform.rotation);
                    MasterAudio.PlaySoundAndForget(enterSE);
                    Destroy(gameObject);
                });
        }
    }
}
