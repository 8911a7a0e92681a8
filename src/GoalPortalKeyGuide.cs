/*
 * Shows or hides the open-key guide for a goal portal. It hides the guide once the portal unlocks.
 * Whenever the count of players able to interact changes, it shows the guide only if the portal is
 * still locked, at least one player is present, and the address can be unlocked.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ゴールのの鍵に関するガイドを表示する
    /// </summary>
    public class GoalPortalKeyGuide : PortalKeyGuide
    {
        [SerializeField] private GoalPortal goalPortal;

        #region private

        private void Start()
        {
            goalPortal.Condition.IsUnlocked
                .TakeUntilDestroy(this)
                .DistinctUntilChanged()
                .Where(value => value)
                .Subscribe(_ => { Hide(); });

            // The interactable count is not reactive, so it is polled every frame and passed on
            // only when it changes.
            this.ObserveEveryValueChanged(_ => goalPortal.InteractablePlayerCount)
                .TakeUntilDestroy(this)
                .Subscribe(playerCount =>
                {
                    var isLocked = !goalPortal.Condition.IsUnlocked.Value;
                    var isPlayerBlocked = 0 < playerCount;
                    if (IsUnlockable(goalPortal.Address) && isPlayerBlocked && isLocked)
                        ShowOpenKeyGuide(goalPortal.TryGetPlayerInput());
                    else
                        Hide();
                });
        }

        #endregion
    }
}
