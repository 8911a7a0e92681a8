/*
 * Plays the player's kick particle effect and spawns impact effects at the player's reach toward a
 * kicked object. Start reads the ability IDs held in the injected player's slots and builds a pool
 * from the prefab of the first kickEffects entry whose ID matches. PlayKickEffect then rents an
 * instance from that pool and hands it back when its particles finish. With no matching entry the
 * pool stays null and kick effects are skipped, while PlayImpactEffect works either way.
 */
using System;
using System.Linq;
using UniRx;
using UniRx.Toolkit;
using Unity.VisualScripting;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>プレイヤーの殴りエフェクト調整処理</summary>
    public class PlayerKickEffect : MonoBehaviour
    {
        /// <summary>キック対象物衝撃エフェクトのプレハブ</summary>
        [SerializeField]
        private GameObject impactEffectPrefab = default;

        /// <summary>キックエフェクトデータ配列</summary>
        [SerializeField]
        private KickEffect[] kickEffects = default;

        /// <summary>プレイヤーの効果影響半径</summary>
        [SerializeField]
        private float impactEffectRadius = 1.75f;

        /// <summary>インジェクトされるプレイヤー</summary>
        [Inject]
        private IPlayer player = default;

        /// <summary>キックエフェクトのプール</summary>
        private KickEffectPool kickEffectPool = default;

        public void PlayKickEffect()
        {
            if (kickEffectPool == null)
            {
                return;
            }

            // Each call rents its own instance, so overlapping kicks play separate particles; the
            // finish subscription is tied to the instance's active state, so it ends once the
            // instance is disabled instead of carrying over to a later rental.
            var particlePlayer = kickEffectPool.Rent();
            particlePlayer.Play(false);
            var undecidedStream = particlePlayer.OnFinished.TakeUntilDisable(particlePlayer.gameObject);
            undecidedStream.Subscribe(_ =>
            {
                kickEffectPool.Return(particlePlayer);
            });
        }

        public void PlayImpactEffect(GameObject kickObj, Vector3 playerPos)
        {
            var direction = kickObj.transform.position - playerPos;
            // Places the effect on the line from the player toward the object, at
            // impactEffectRadius from the player whatever the object's actual distance. Example:
            // player at (0,0,0), object at (3,0,4) and radius 1.75 give (1.05,0,1.4).
            var basePos = direction.normalized * impactEffectRadius + playerPos;

            Instantiate(impactEffectPrefab, basePos, Quaternion.identity);
        }

        private void Start()
        {
            var haveAbilityArray = player.AbilitySlot.Slots.NotNull().Select(x => x.ID);
            // Array order sets priority, since the loop stops at the first entry whose ID the
            // player holds.
            foreach (var effectData in kickEffects)
            {
                if (haveAbilityArray.Contains(effectData.ID))
                {
                    kickEffectPool = new KickEffectPool(effectData.Prefab, transform);
                    break;
                }
            }
        }

        [Serializable]
        public class KickEffect
        {
            /// <summary>ゴッドスキルのID</summary>
            [SerializeField]
            private ItemID id = default;

            /// <summary>エフェクトのプレハブ</summary>
            [SerializeField]
            private ParticlePlayer prefab = default;

            public ItemID ID => id;
            public ParticlePlayer Prefab => prefab;
        }

        public class KickEffectPool : ObjectPool<ParticlePlayer>
        {
            /// <summary>貸し出されるオブジェクトのプレハブ</summary>
            private ParticlePlayer prefab = default;

            /// <summary>オブジェクトの親オブジェクト</summary>
            private Transform parent = default;

            public KickEffectPool(ParticlePlayer prefab, Transform parent)
            {
                this.prefab = prefab;
                this.parent = parent;
            }

            protected override ParticlePlayer CreateInstance()
            {
                return Instantiate(prefab, parent);
            }
        }
    }
}
