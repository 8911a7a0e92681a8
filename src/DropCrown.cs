/*
 * Crown pickup dropped from a player. A spawner sets its owner, keeps its trigger off while it
 * falls, and then enables the trigger and starts its lifetime. A player entering the trigger
 * becomes leader. If the lifetime runs out, leadership goes back to the owner. If the owner dies
 * first, the crown just disappears. Every ending goes through Destroy, which plays the expiry
 * effect, so a pickup shows it too.
 */
using System;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class DropCrown : MonoBehaviour
    {
        [SerializeField]
        private GameObject expiredEffectPrefab;
        [SerializeField]
        private Collider playerTrigger;
        [Inject]
        private IPlayerLeaderUpdater playerLeaderUpdater;

        [SoundGroup]
        [SerializeField] private string getSE = "";

        /// <summary>
        /// The player who dropped the crown; set by SetOwnerPlayer and cleared in Destroy.
        /// </summary>
        IPlayer owner = null;

        public void SetIsTriggerEnable(bool isEnable)
        {
            this.playerTrigger.enabled = isEnable;
        }

        /// <summary>
        /// TakeUntilDestroy drops this timer if the crown is already gone through a pickup or the
        /// owner's death.
        /// </summary>
        public void SetLifeTime(float time)
        {
            Observable.Timer(TimeSpan.FromSeconds(time))
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    this.playerLeaderUpdater.SetLeaderPlayer(owner);
                    this.Destroy();
                });
        }
        public void SetOwnerPlayer(IPlayer player)
        {
            owner = player;
            // Needs a non-null player; the owner's death removes the crown without changing the
            // leader.
            this.owner.Condition.OnDead
                .TakeUntilDestroy(this)
                .Subscribe(_ => Destroy());
        }

        private void OnTriggerEnter(Collider other)
        {
            // Any object tagged Player, the owner included, can claim the crown.
            if (!other.gameObject.CompareTag("Player"))
            {
                return;
            }
            var player = other.gameObject.GetComponent<IPlayer>();
            this.playerLeaderUpdater.SetLeaderPlayer(player);
            MasterAudio.PlaySoundAndForget(getSE);
            Destroy();
        }
        /// <summary>
        /// Calls to Destroy() without arguments in this class reach this method, so Unity's version
        /// is written out as GameObject.Destroy.
        /// </summary>
        private void Destroy()
        {
            Instantiate(expiredEffectPrefab, transform.position, Quaternion.identity);
            GameObject.Destroy(gameObject);
            owner = null;
        }
    }
}
