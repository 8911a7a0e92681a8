using System.Collections;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class AchievementTest : MonoBehaviour
    {
        [Inject]
        IAchievementService achievementService;

        /// <summary>
        /// The listener is registered before Initialize so the unlock run is not missed.
        /// </summary>
        private void Start()
        {
            this.achievementService.OnInitialized(() =>
            {
                StartCoroutine(UnlockProc());
            });

            this.achievementService.Initialize();
        }

        IEnumerator UnlockProc()
        {
            // Unlocks IDs 1 to 29 in order, two seconds apart, so each notification can be seen
            // separately.
            for (int i = 1; i <= 29; i++)
            {
                this.achievementService.Unlock((AchievementID)i);
                yield return new WaitForSeconds(2f);
            }
        }
    }
}
