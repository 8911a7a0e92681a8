/*
 * Result page view that gives its presenter the score pop-up delay and pop-upper, and spawns a
 * crown that is destroyed with the page.
 */
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class ResultPageView : Page
    {
        [SerializeField] float pushEnterScoreViewDelay;
        [SerializeField] ResultScorePopUpper resultScorePopUpper;
        [SerializeField] GameObject crownPrefab;
        GameObject crownObj;

        public float PushEnterScoreViewDelay => pushEnterScoreViewDelay;
        public IResultScorePopUpper ResultScorePopUpper => resultScorePopUpper;

        public void ShowCrown(Vector3 spawnPos)
        {
            // Only the latest spawned crown is held, and that one is destroyed in OnDestroy.
            crownObj = Instantiate(crownPrefab, spawnPos, Quaternion.identity);
        }

        void OnDestroy()
        {
            Destroy(crownObj);
            crownObj = null;
        }
    }
}
