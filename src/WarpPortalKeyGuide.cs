/*
 * Shows or hides the portal key guide from the portal's state. When warping is possible, it shows
 * the warp guide. It hides once the portal becomes unlocked. While the portal is locked and its
 * address passes IsUnlockable, it shows the open guide whenever a player is in range.
 */
namespace Gardador.SBW
{
    using UniRx;
    using UnityEngine;

    public class WarpPortalKeyGuide : PortalKeyGuide
    {
        [SerializeField]
        private WarpPortal warpPortal;

        private void Start()
        {
            this.warpPortal.CanWarp.TakeUntilDestroy(this).Subscribe(canWarp =>
            {
                if (canWarp)
                {
                    this.ShowWarpKeyGuide(warpPortal.TryGetPlayerInput());
                }
                else
                {
                    this.Hide();
                }
            });

            this.warpPortal.Condition.IsUnlocked.TakeUntilDestroy(this)
                .DistinctUntilChanged()
                .Where(value => value)
                .Subscribe(_ => this.Hide());

            // Polls the count every frame and emits only when it changes.
            this.ObserveEveryValueChanged(_ => this.warpPortal.InteractablePlayerCount)
                .TakeUntilDestroy(this)
                .Where(_ => !this.warpPortal.Condition.IsUnlocked.Value)
                .Where(_ => IsUnlockable(this.warpPortal.Address)) // アンロック可能な場合
                .Subscribe(playerCount =>
                {
                    // A count of 0 hides the guide; any positive count shows the open guide.
                    if (0 < playerCount)
                    {
                        this.ShowOpenKeyGuide(this.warpPortal.TryGetPlayerInput());
                    }
                    else
                    {
                        this.Hide();
                    }
                });
        }
    }
}
