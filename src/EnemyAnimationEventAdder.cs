/*
 * At Start, registers one serialized event entry with the injected event dictionary, adding its
 * actions under the entry's id.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EnemyAnimationEventAdder : MonoBehaviour
    {
        [SerializeField]
        private EnemyAnimationEventContent eventReaction = new EnemyAnimationEventContent();

        [Inject]
        private IEnemyAnimationEventDictionary dictionary = null;

        private void Start()
        {
            dictionary.AddContents(eventReaction);
        }
    }

}
