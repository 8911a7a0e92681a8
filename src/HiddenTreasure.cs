/*
 * Keeps a treasure hidden until the right hit reaches its trigger volume, then drops its rewards
 * once. Each reveal path has its own inspector flag: a Player-tagged collider entering while its
 * PlayerDrillKick is playing, a SnowBall-tagged collider entering faster than
 * SnowBallSpeedThreshold, or a Bullet-tagged collider entering. Any of these spawns the rewards at
 * spawnPoint and marks the treasure discovered, which pauses the light pillar. From then on, every
 * enter and exit event is ignored. Player enters and exits also track who stands inside, for
 * TryGetPlayerInput. Save and Load keep the discovered flag under uniqueObjectID.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Zenject;
using Kogane;
using UnityEngine.InputSystem;


namespace Gardador.SBW
{
    public class HiddenTreasure : MonoBehaviour, IAreaConditionSave
    {
        public bool IsDiscovered { get; private set; }

        /// <summary>
        /// True while the count of Player-tagged enters minus exits is above zero; only events
        /// before discovery are counted.
        /// </summary>
        public bool IsInteracted => 0 < stayPlayerCount;

        public ItemID[] GoldPresentItems => goldPresentItems;

        [SerializeField, SearchableEnum]
        private ItemID[] goldPresentItems = default;

        [SerializeField]
        private string alternativeBoxTableID = default;

        [SerializeField, SearchableEnum]
        private ItemID[] keyItems = default;

        [SerializeField]
        private string presentBoxTableID = default;

        [SerializeField]
        private bool isRecieveDrillKick = default;

        [SerializeField]
        private bool isRecieveSnowBall = default;

        [SerializeField]
        private bool isRecieveIceBullet = default;

        [SerializeField]
        private PillarOfLight lightEffect = default;

        [SerializeField]
        private TriggerEventObserver triggerEvent = default;

        [SerializeField]
        private Transform spawnPoint = default;

        [SerializeField]
        private UniqueObjectID uniqueObjectID = default;

        [Inject]
        private IFieldItemSpawnHelper itemSpawnHelper = default;

        /// <summary>
        /// Counts every Player-tagged enter, including colliders without a PlayerGimmickReciever,
        /// so it can differ from stayPlayers.Count.
        /// </summary>
        private int stayPlayerCount = 0;
        /// <summary>
        /// Holds distinct receivers in entry order; a repeated enter by the same receiver is not
        /// added twice.
        /// </summary>
        private List<PlayerGimmickReciever> stayPlayers = new List<PlayerGimmickReciever>();
        /// <summary>
        /// Compared in squared form against sqrMagnitude, so 10 becomes 100: a snowball at speed 12
        /// (144) reveals, and one at exactly 10 does not, because the test is strict.
        /// </summary>
        private static readonly float SnowBallSpeedThreshold = 10.0f;


        /// <summary>
        /// Creates the condition on first save, so later saves overwrite the same entry under this
        /// ID.
        /// </summary>
        public void Save(AreaCondition areaCondition)
        {
            var areaID = uniqueObjectID.ID;

            if (!areaCondition.TryGetGimmickCondition(areaID, out var gimmickCondition))
            {
                gimmickCondition = new HiddenTreasureCondition();
                areaCondition.TryAddGimmickCondition(areaID, gimmickCondition);
            }

            (gimmickCondition as HiddenTreasureCondition).SetIsDiscovered(IsDiscovered);
        }

        /// <summary>
        /// With no stored entry nothing changes; restoring true goes through SetIsDiscovered, so
        /// the light stops as well.
        /// </summary>
        public void Load(AreaCondition areaCondition)
        {
            var areaID = uniqueObjectID.ID;

            if (areaCondition.TryGetGimmickCondition(areaID, out var gimmickCondition))
            {
                var condition = gimmickCondition as HiddenTreasureCondition;
                SetIsDiscovered(condition.IsDiscovered);
            }
        }

        /// <summary>
        /// Returns the leader's input as soon as it is found. Otherwise it returns the input of the
        /// earliest entered player still inside, or null when nobody is inside.
        /// </summary>
        public PlayerInput TryGetPlayerInput()
        {
            PlayerInput result = null;

            for (var i = 0; i < stayPlayers.Count; i++)
            {
                var player = stayPlayers[i];
                if (player.IsPlayerLeader)
                {
                    return player.PlayerInput;
                }


                if (result == null)
                {
                    result = player.PlayerInput;
                }
            }
            return result;
        }

        void Start()
        {
            // The discovered check sits before Share, so it runs once per event, and all
            // subscribers below see the same filtered stream.
            var enterObservable = triggerEvent.OnEnter.TakeUntilDestroy(this).Where(_ => !IsDiscovered).Share();
            var exitObservable = triggerEvent.OnExit.TakeUntilDestroy(this).Where(_ => !IsDiscovered).Share();

            enterObservable.Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    stayPlayerCount++;
                    var player = other.gameObject.GetComponent<PlayerGimmickReciever>();
                    if (player != null && !stayPlayers.Contains(player))
                    {
                        stayPlayers.Add(player);
                    }
                });

            exitObservable.Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    stayPlayerCount--;
                    var player = other.gameObject.GetComponent<PlayerGimmickReciever>();
                    if (player != null)
                    {
                        stayPlayers.Remove(player);
                    }
                });

            // Only the moment of entry is tested: a player already inside who starts a drill kick
            // afterwards does not reveal the treasure.
            enterObservable.Where(_ => isRecieveDrillKick).Where(other => other.gameObject.CompareTag("Player"))
                .Where(other => other.gameObject.GetComponent<PlayerDrillKick>().IsPlaying)
                .Subscribe(other =>
                {
                    SpawnTreasure();
                    SetIsDiscovered(true);
                });

            // Speed is read from the collider's attached rigidbody at the moment of entry.
            enterObservable.Where(_ => isRecieveSnowBall).Where(other => other.gameObject.CompareTag("SnowBall"))
                .Where(other => Mathf.Pow(SnowBallSpeedThreshold, 2.0f) < other.attachedRigidbody.velocity.sqrMagnitude)
                .Subscribe(_ =>
                {
                    SpawnTreasure();
                    SetIsDiscovered(true);
                });

            // A bullet reveals the treasure at any speed.
            enterObservable.Where(_ => isRecieveIceBullet).Where(other => other.gameObject.CompareTag("Bullet"))
                .Subscribe(_ =>
                {
                    SpawnTreasure();
                    SetIsDiscovered(true);
                });
        }

        /// <summary>
        /// Passing false only clears the flag; the light emission is not resumed.
        /// </summary>
        private void SetIsDiscovered(bool isDiscovered)
        {
            IsDiscovered = isDiscovered;
            if (isDiscovered)
            {
                lightEffect.StopEmission();
            }
        }

        /// <summary>
        /// Builds one request in this order: key items, gold present boxes (with
        /// alternativeBoxTableID), and a lottery white box from presentBoxTableID. It then hands
        /// the request to the injected helper at spawnPoint's position.
        /// </summary>
        private void SpawnTreasure()
        {
            var list = new SpawnRequestItemList();
            list.AddKeyItems(keyItems);
            list.AddGoldPresentBoxItems(goldPresentItems, alternativeBoxTableID);
            list.AddLotteryWhitePresentBox(presentBoxTableID);
            itemSpawnHelper.SpawnAsDropItems(list, spawnPoint.position, 2.0f);
        }
    }
}
