/*
 * Runs a portal's unlock direction and shows its lock icons. Start builds the key icons from the
 * portal's data and shakes them when an unlock request for this portal fails while it is still
 * locked. UnlockDirectionAsync counts the held keys down by the required amount, opens the lock
 * icons, fades out and waits. IsPlaying is set during the direction, and portals read it to
 * suspend charging.
 */
using System;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ポータルの解放演出を行う
    /// </summary>
    public class PortalUnlockDirector : MonoBehaviour
    {
        [SerializeField] private Portal portal;
        [SerializeField] private PortalLockIconView lockIconView;
        [SerializeField] private ConsumeItemIcon consumeItemIcon;
        
        [Inject] private IPortalUnlockerObservable portalUnlockerEvent;
        [Inject] private IPortalDataRepository portalDataRepository;
        [Inject] private IGameState gameState;
        [Inject] private IItemIconSpriteMasterData itemIconSpriteMaster;
        [Inject] private ISharedPlayerFieldItemInventory sharedPlayerInventory;
        [Inject] private IPortalSettings portalSettings;

        public bool IsPlaying { get; private set; }
        
        public async UniTask UnlockDirectionAsync()
        {
            IsPlaying = true;

            var token = this.GetCancellationTokenOnDestroy();
            
            //演出開始
            var address = portal.Address;
            // Looked up by the portal's address, so the portal must hold a valid address here.
            var data=portalDataRepository.GetData(address);
            var iconId = data.UnlockKey;
            var icon = itemIconSpriteMaster.GetIconSprite(iconId);
            var countFrom =sharedPlayerInventory.GetItemCount(iconId);
            // The countdown runs from the shared inventory's current key count down to that count
            // minus the required keys. For example, holding 5 keys with 2 required counts 5, then
            // 4 and 3.
            var countTo = countFrom - data.RequiredKeyCount;
            await consumeItemIcon.CountDownAsync(icon,countFrom,countTo);
            lockIconView.UnlocK();
            await consumeItemIcon.FadeOutAsync();
            // The wait uses a token tied to this object's destruction, so destroying it cancels
            // the delay.
            await UniTask.Delay(TimeSpan.FromSeconds(portalSettings.UnlockWaitTime), cancellationToken: token);
            IsPlaying = false;
        }

        private void Start()
        {
            // The consume icon starts hidden until a direction shows it.
            consumeItemIcon.Hide();
            
            // Portal.Awake has already set the address, because Awake runs before Start for active
            // objects.
            var address = portal.Address;
            var data=portalDataRepository.GetData(address);
            
            // Lock icons are built only when data exists for this address.
            if (data != null)
            {
                lockIconView.Add(data.UnlockKey, data.RequiredKeyCount);
            }

            portalUnlockerEvent.OnRequestFailed
                .TakeUntilDestroy(this)
                .Where(_ => gameState.Current.Value == GameState.Playing)
                .Where(_ => portal.Condition.IsUnlocked.Value == false)
                .Where(request => request.Address == address)
                .Subscribe(_ => lockIconView.ShakeIcons());
        }

        private void OnDestroy()
        {
            portal = null;
            lockIconView = null;
            consumeItemIcon = null;
            portalUnlockerEvent = null;
            portalDataRepository = null;
            gameState = null;
            itemIconSpriteMaster = null;
            sharedPlayerInventory = null;
            portalSettings = null;
        }
    }
}
