/*
 * Starts the lightning sequence when a player has stayed in any of the given areas since the
 * previous frame, unless a sequence is already playing or the game is restarting.
 */
using System.Linq;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class LightningStrikeSequenceTrigger : MonoBehaviour
    {
        [SerializeField]
        private LightningStrikeArea[] areas;
        [SerializeField]
        private LightningStrikeSequencer sequencer;

        [Inject]
        private IGameState gameState;
        private LightningStrikeTriggerArea triggerArea;

        private void Awake()
        {
            triggerArea = new LightningStrikeTriggerArea(areas);
        }

        private void Update()
        {
            if (!sequencer.IsPlaying &&
                triggerArea.Targets.Any() &&
                gameState.Current.Value != GameState.Restart)
            {
                sequencer.StartSequence();
            }

            // Clearing every frame, even when nothing started, means only fresh stay reports can
            // start the next sequence.
            triggerArea.ClearTargets();
        }

        private void OnDestroy()
        {
            triggerArea.Dispose();
        }
    }
}
