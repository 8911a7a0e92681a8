/*
 * Shows one name panel per player slot on the sub page. Joined slots get their player color and
 * the rest get a join color. Every few seconds the unjoined panels cycle through a join-button
 * hint for each controller type that is not yet registered. PlayAnimationControllerConnectionTab
 * refreshes names and colors, exits the connection tips panel and replays the panel enter
 * animation. Update then keeps the hints cycling, using the joined index that this call stored.
 */
using System.Collections.Generic;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;
using Zenject;

namespace Gardador.SBW
{
    public class SubStageSelectPageView : Page
    {
        [SerializeField] private List<StageSelectPlayerNamePanel> playerNamePanels = default;
        [SerializeField] private float panelShowedTimeSeconds = 3f;
        [SerializeField] private LocalizeString worldKeyGuideString;
        [SerializeField] private StageSelectPlayerNamePanel controllerConnectionTipsPanel = default;
        [Inject] private IPlayerInputAssigner playerInputAssigner = null;

        /// <summary>
        /// Recreated on each refresh after the old one is cancelled and disposed. OnDestroy cancels
        /// and disposes it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource = default;
        /// <summary>
        /// Position, in the unregistered controller type list, of the type shown as the hint. A
        /// value of -1 means none has been chosen yet.
        /// </summary>
        private int joinButtonDeviceIndex = -1;
        private int lastJoinPlayerNo = default;
        /// <summary>
        /// Seconds until the hint moves to the next controller type. A value of -1 forces a refresh
        /// on the next Update.
        /// </summary>
        private float timeToNextControllerType = -1;
        public async UniTask PlayAnimationControllerConnectionTab(UserNameGetter userNameGetter, int lastJoinPlayerNo)
        {
            this.lastJoinPlayerNo = lastJoinPlayerNo;
            timeToNextControllerType = -1;
            cancellationTokenSource?.Cancel();
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = new CancellationTokenSource();

            controllerConnectionTipsPanel.Exit(controllerConnectionTipsPanel.IsShowedAnimationCompleted());
            UpdatePlayerNamePanels(userNameGetter, lastJoinPlayerNo);
            NamePanelsEnter();
            worldKeyGuideString.RefreshString();
        }

        private void NamePanelsClear()
        {
            foreach (var playerNamePanel in playerNamePanels)
            {
                playerNamePanel.Exit(false);
            }
        }

        private void NamePanelsExit()
        {
            foreach (var playerNamePanel in playerNamePanels)
            {
                playerNamePanel.Exit();
            }
        }

        private void NamePanelsEnter()
        {
            foreach (var playerNamePanel in playerNamePanels)
            {
                playerNamePanel.Enter();
            }
        }

        private void Start()
        {
            NamePanelsClear();
            controllerConnectionTipsPanel.Exit(false);
        }
        private void OnDestroy()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                cancellationTokenSource = null;
            }
        }
        private void Update()
        {
            var registerableControllerTypes = playerInputAssigner.GetUnregisteredControllerTypes();

            var controllerTypeCount = registerableControllerTypes.Count;
            timeToNextControllerType -= Time.deltaTime;
            // Refresh when the timer runs out, when no type has been chosen yet, or when the list
            // has shrunk below the current index (for example, index 2 with only 2 types left).
            if (timeToNextControllerType <= 0
                || joinButtonDeviceIndex < 0
                || registerableControllerTypes.Count <= joinButtonDeviceIndex)
            {
                timeToNextControllerType = 3f;

                InputGuideFormatter.ControllerType? nextControllerType = null;
                // A hint is picked only when some type is unregistered and the highest joined
                // index is below 4. Otherwise every unjoined panel gets a null hint.
                if (0 < controllerTypeCount && lastJoinPlayerNo < 4)
                {
                    // Steps to the next type and wraps around: with 3 types the index goes -1, 0,
                    // 1, 2, 0. The clamp keeps it within 0 to count minus 1.
                    joinButtonDeviceIndex = (joinButtonDeviceIndex + 1) % controllerTypeCount;
                    joinButtonDeviceIndex = Mathf.Clamp(joinButtonDeviceIndex, 0, controllerTypeCount - 1);
                    nextControllerType = registerableControllerTypes[joinButtonDeviceIndex];
                }

                // With lastJoinPlayerNo 1 and 4 panels, panels 0 and 1 lose the hint, and panels 2
                // and 3 show the chosen type.
                for (int i = 0; i <= lastJoinPlayerNo && i < playerNamePanels.Count; i++)
                {
                    playerNamePanels[i].SetJoinKeyGuide(null);
                }

                for (int i = lastJoinPlayerNo + 1; i < playerNamePanels.Count; i++)
                {
                    playerNamePanels[i].SetJoinKeyGuide(nextControllerType);
                }
            }
        }

        private void UpdatePlayerNamePanels(UserNameGetter userNameGetter, int lastJoinPlayerNo)
        {
            for (int i = 0; i < playerNamePanels.Count; i++)
            {
                var playerNpcPanel = playerNamePanels[i];
                playerNpcPanel.SetNameText(userNameGetter.GetUserNameText(i));
                // Slots up to the highest joined index get their player color, and later slots get
                // the join color. When nobody has joined, that index is -1.
                if (lastJoinPlayerNo >= i)
                {
                    playerNpcPanel.SetPlayerColor(i);
                }
                else
                {
                    playerNpcPanel.SetJoinColor();
                }
            }
        }
    }
}
