/*
 * Bumper gimmick that knocks back anything entering its trigger that can take damage, and hands
 * out items when snowballs hit it. Each such hit applies a zero-damage knockback, restarts the
 * bounce tween, re-shows the hit effect and plays a 3D sound. A SnowBall-tagged hit also draws an
 * item from the table and spreads it, until spawnedCount reaches spawnableCount. spawnedCount
 * drives the renderer material and is persisted through Save/Load under this object's unique ID.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    public class Bumper : MonoBehaviour,
        IAreaConditionSave
    {
        [SerializeField] private KnockbackForce knockbackForce;
        [SerializeField] private BumperItemTableData spawnItemTable;
        [SerializeField] private TriggerEventObserver triggerEventObserver;
        [SerializeField] private DOTweenAnimation tweenAnimation;
        [SerializeField] private GameObject hitEffect;
        [SerializeField] private Transform sushiSpawnPoint;
        [SerializeField] private FieldItemSpreader itemSpreader;
        [SerializeField] private UniqueObjectID uniqueObjectID;
        [SerializeField] private MeshRenderer bumperRenderer;
        [SerializeField] private Material spawnanleBumperMaterial;
        [SerializeField] private Material defaultBumperMaterial;
        /// <summary>
        /// Cap on item spawns; with 10, only the first 10 snowball hits produce items.
        /// </summary>
        [SerializeField] private int spawnableCount = 10;

        [SerializeField, SoundGroup] private string hitSE = "";

        [Inject] private IItemDataRepository itemDataRepository;

        /// <summary>
        /// Shared by Save, Load, TrySpawnSushi and the material subscription in Start, so writing
        /// Value from any of them also updates the material.
        /// </summary>
        private ReactiveProperty<int> spawnedCount = new ReactiveProperty<int>(0);

        public void Save(AreaCondition areaCondition)
        {
            int id = uniqueObjectID.ID;
            // An existing entry is reused; a new BumperCondition is registered only when this ID
            // has none yet.
            if (!areaCondition.TryGetGimmickCondition(id, out var condition))
            {
                condition = new BumperCondition();
                areaCondition.TryAddGimmickCondition(id, condition);
            }
            (condition as BumperCondition).SetSpawnedCount(spawnedCount.Value);
        }

        public void Load(AreaCondition areaCondition)
        {
            int id = uniqueObjectID.ID;
            // Without a saved entry the count keeps its current value.
            if (areaCondition.TryGetGimmickCondition(id, out var condition))
            {
                BumperCondition bumperCondition = condition as BumperCondition;
                spawnedCount.Value = bumperCondition.SpawnedCount;
            }
        }

        private void Awake()
        {
            // Starts hidden; PlayHitEffect turns it back on for each hit.
            hitEffect.SetActive(false);
        }

        private void Start()
        {
            triggerEventObserver.OnEnter
                .TakeUntilDestroy(this)
                .Share()
                .Subscribe(other =>
                {
                    // Colliders without IDamageApplicable are ignored entirely: no knockback, no
                    // effect and no item.
                    if (other.gameObject.TryGetComponent<IDamageApplicable>(out var result))
                    {
                        // Apply damage
                        Vector3 nockbackForce = knockbackForce.GetNockbackForce(transform.position, other.transform.position);
                        // Amount 0 means the hit only pushes; the layer mask limits it to players,
                        // enemies and snowballs.
                        AddForceDamage damage = new AddForceDamage(0, nockbackForce, DamageLayer.Player | DamageLayer.Enemy | DamageLayer.SnowBall);
                        damage.Duration = knockbackForce.Duration;
                        damage.SetDamageSource(DamageSource.Gimmick);
                        result.ApplyDamage(damage);

                        PlayHitEffect();

                        // Spawn
                        if (other.gameObject.CompareTag("SnowBall"))
                        {
                            // When the cap is reached this returns false silently, but the
                            // knockback and effect above have already played.
                            TrySpawnSushi();
                        }
                    }
                });

            // A ReactiveProperty emits its current value on subscribe, so the material is also set
            // right at Start, including a count restored by Load.
            spawnedCount
                .DistinctUntilChanged()
                .TakeUntilDestroy(this)
                .Subscribe(count =>
                {
                    // With spawnableCount 10, counts 0 to 9 show spawnanleBumperMaterial and 10 or
                    // more show defaultBumperMaterial.
                    Material material = count >= spawnableCount ? defaultBumperMaterial : spawnanleBumperMaterial; 
                    bumperRenderer.material = material;
                });
        }

        /// <summary>
        /// Play the hitting effect
        /// </summary>
        private void PlayHitEffect()
        {
            // Play bumping animation
            tweenAnimation.tween.Rewind();
            // Rewinding first restarts the bounce from the beginning even if a previous hit is
            // still animating.
            tweenAnimation.tween.Play();

            // Play indication effect
            hitEffect.SetActive(false);
            // Turning the effect off and back on one Update frame later gives it a fresh
            // activation on every hit, even if it is still active from the last one.
            Observable
                .TimerFrame(1, FrameCountType.Update)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    hitEffect.SetActive(true);
                });

            // Play sound
            MasterAudio.PlaySound3DAtVector3AndForget(hitSE, transform.position);
        }

        /// <summary>
        /// Try to spawn the sushi item
        /// </summary>
        /// <returns>True if spawned</returns>
        private bool TrySpawnSushi()
        {
            // The check comes before the increment, so this path never pushes the count past
            // spawnableCount.
            if (spawnedCount.Value >= spawnableCount)
            {
                return false;
            }

            ItemID itemID = spawnItemTable.Table.Lottery();
            ItemData itemData = itemDataRepository.GetItemData(itemID);
            itemSpreader.SpreadRandom(itemData, sushiSpawnPoint.position);

            // Incrementing the reactive value makes the material subscription switch to
            // defaultBumperMaterial once the cap is hit.
            spawnedCount.Value++;
            return true;
        }
    }
}
