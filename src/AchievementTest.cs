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
        /// The project context starts the service; the listener runs once it is initialized.
        /// </summary>
        private void Start()
        {
            this.achievementService.OnInitialized(() =>
            {
                StartCoroutine(UnlockProc());
            });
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
