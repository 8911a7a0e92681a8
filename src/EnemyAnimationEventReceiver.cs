/*
 * Takes animation events on this object and forwards them to the shared event dictionary, with
 * this transform as the default target for actions. At Start it registers every serialized
 * reaction in the dictionary, so reactions from several receivers with the same id are merged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyAnimationEventReceiver : MonoBehaviour
    {
        [FormerlySerializedAs("effects")]
        [SerializeField]
        private List<EnemyAnimationEventContent> reactions = new List<EnemyAnimationEventContent>();

        [Inject]
        private IGameState gameState = null;

        [Inject]
        private IEnemyAnimationEventDictionary dictionary = null;

        public void Start()
        {
            foreach (var r in reactions)
            {
                dictionary.AddContents(r);
            }
        }

        /// <summary>
        /// The event's stringParameter selects which registered id runs.
        /// </summary>
        public void InvokeEvent(AnimationEvent animationEvent)
        {
            // Events are dropped while the game is stopped (not Playing), so no effects or sounds
            // run then.
            if (gameState.Current.Value != GameState.Playing)
            {
                return;
            }

            dictionary.ExecuteAnimationEvent(animationEvent, transform);
        }
    }
}
