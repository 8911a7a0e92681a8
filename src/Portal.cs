/*
 * Base for portals: it registers itself in a portal list, derives its address from the current
 * area and its portal number, and fetches its condition object in Awake. Start tracks which
 * players stand in the trigger, then reacts to boot and unlock changes. When an unlock happens
 * during play, it waits for the unlock direction before showing the portal as unlocked. Subclasses
 * override Lock, Unlock, Boot and Sleep for visuals and use IsAllPlayerOnPortal to drive charging.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{ 
    /// <summary>
    /// ポータルの基底クラス
    /// </summary>
    public abstract class Portal : MonoBehaviour
    {
        [SerializeField] protected TriggerEventObserver enterTriggerEvent;
        [SerializeField] protected PortalUnlockDirector unlockDirector;
        [SerializeField] protected int portalNumber;

        [SerializeField, SoundGroup]protected string bootSE = "";
        [SerializeField, SoundGroup]protected string enterSE = "";
        

        [SerializeField] protected GameObject padLockObj;
        
        [Inject] protected IPortalListSetter portalListSetter;
        [Inject] protected IGameState gameState;
        [Inject] protected IPortalConditionRepository portalConditionRepository;
        [Inject] protected ICurrentArea currentArea;
        [Inject] protected IPlayerList playerList;
        [Inject] protected IPortalSettings portalSettings;
        
        /// <summary>
        /// ポータル先の設定
        /// </summary>
        public PortalAddress Address
        {
            get
            {
                // Address is null before Awake and again after OnDestroy clears it. OnDestroy also
                // clears enterTriggerEvent, and that is what picks which error is logged. A
                // fallback address of area 0, number 0 is returned so that callers do not get
                // null.
                if (address == null)
                {
                    if (enterTriggerEvent == null)
                    {
                        Debug.LogError("ポータルはすで破棄されている");    
                    }
                    else
                    {
                        Debug.LogError("ポータルは未初期化");
                    }
                    return new PortalAddress(0, 0);
                }
                return address;
            }
        }

        private PortalAddress address;
        
        protected IPortalConditionSetter condition;
        
        private List<IPortalInteractable> stayPlayerList = new List<IPortalInteractable>();
        
        /// <summary>
        /// ポータルに入力可能なプレイヤー数
        /// </summary>
        public int InteractablePlayerCount
        {
            // Counts the players in the trigger whose IsInteractable is currently true; players
            // who stay in the trigger but are not interactable are left out.
            get
            {
                var count = 0;

                for (int i = 0; i < stayPlayerList.Count; i++)
                {
                    if (stayPlayerList[i].IsInteractable)
                    {
                        count++;
                    }
                }

                return count;
            }
        }

        /// <summary>
        /// プレイヤーの InputSystem の取得
        /// </summary>
        /// <returns></returns>
        public PlayerInput TryGetPlayerInput()
        {
            // A leader who is interactable wins at once. Otherwise, the first interactable
            // player's input is kept. With no interactable player, the result is null.
            PlayerInput playerInput = null;

            for (int i = 0; i < stayPlayerList.Count; i++)
            {
                var interactable = stayPlayerList[i];
                if (interactable.IsInteractable)
                {
                    if (playerInput == null)
                    {
                        playerInput = interactable.PlayerInput; 
                    }

                    if (interactable.IsPlayerLeader)
                    {
                        return interactable.PlayerInput;
                    }
                }
            }
            
            return playerInput;
        }
        
        public IPortalCondition Condition => condition;
        public int PortalNumber => portalNumber;
        
        protected virtual void Awake()
        {
            portalListSetter?.Add(this);

            address = new PortalAddress(currentArea.Area, portalNumber);
            // Goes through the Address property, which is already set on the line above, so the
            // condition is looked up by this portal's own area and number.
            condition = portalConditionRepository.GetCondition(Address);
        }
        
        protected virtual void Start()
        {
            enterTriggerEvent.OnEnter
                .TakeUntilDestroy(this)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    var interactable = other.gameObject.GetComponent<IPortalInteractable>();
                    interactable.OnEnterPortal(this);

                    // The Contains check keeps one entry per player even if enter fires more than
                    // once.
                    if (!stayPlayerList.Contains(interactable))
                    {
                        stayPlayerList.Add(interactable);
                    }
                });
            
            enterTriggerEvent.OnExit
                .TakeUntilDestroy(this)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    var interactable = other.gameObject.GetComponent<IPortalInteractable>();
                    interactable.OnExitPortal();

                    if (stayPlayerList.Contains(interactable))
                    {
                        stayPlayerList.Remove(interactable);
                    }
                });
            
            Condition.IsBooted
                .TakeUntilDestroy(this)
                .DistinctUntilChanged()
                .Where(_ => Condition.IsUnlocked.Value)
                .Subscribe(_ => ApplyBootCondition());
            
            Condition.IsUnlocked
                .TakeUntilDestroy(this)
                .DistinctUntilChanged()
                .Where(_ => gameState.Current.Value == GameState.Playing)
                .Where(isUnlocked => isUnlocked)
                .Subscribe(_ => ApplyUnlockCondition().Forget());

            // Applies the starting lock and boot state after the subscriptions are set up.
            Initialize();

        }

        private void Initialize()
        {
            if (!Condition.IsUnlocked.Value)
            {
                Lock();
                Sleep();
                return;
            }
            
            Unlock();
            ApplyBootCondition();
        }
        
        private async UniTaskVoid ApplyUnlockCondition()
        {
            // The padlock and boot visuals change only after the direction finishes.
            await unlockDirector.UnlockDirectionAsync();
            Unlock();
            ApplyBootCondition();
        }

        private void ApplyBootCondition()
        {
            if (Condition.IsBooted.Value)
            {
                Boot();
                return;
            }
            
            Sleep();
        }

        protected bool IsAllPlayerOnPortal()
        {
            var playerCount=playerList.GetAlivePlayerCount();

            // True only when at least one player is interactable, at least one player is alive,
            // and the alive count does not exceed the interactable count. For example, 2 alive and
            // 2 interactable gives true, while 3 alive and 2 interactable gives false.
            if (InteractablePlayerCount <= 0 ||
                playerCount <= 0 ||
                playerCount>InteractablePlayerCount
               )
            {
                return false;
            }
            
            return true;
        }
        protected virtual void Unlock()
        {
            padLockObj.SetActive(false);
        }

        protected virtual void Lock()
        {
            padLockObj.SetActive(true);
        }

        protected virtual void Boot()
        {
            MasterAudio.PlaySoundAndForget(bootSE);
        }
        protected virtual void Sleep(){}
        
        protected virtual void OnDestroy()
        {
            // Clearing the references makes the Address getter log the destroyed-portal error if
            // it is read afterwards. The portal is also removed from the list it joined in Awake.
            enterTriggerEvent = null;
            unlockDirector = null;
            padLockObj = null;
            portalListSetter?.Remove(this);
            portalListSetter = null;
            gameState = null;
            portalConditionRepository = null;
            currentArea = null;
            playerList = null;
            portalSettings = null;
            condition = null;
            stayPlayerList.Clear();
            stayPlayerList = null;
            address = null;
        }

        private void Validate()
        {
        }
    }
}
