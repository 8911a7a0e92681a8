/*
 * Portal gimmick that springs an ambush and rewards clearing it. When a Player enters, it hides
 * its model and trigger, spawns an explosion effect, and spawns one enemy per spawnObjects entry
 * at a random point in a rectangle around enemySpawnPointCenter. Each death removes that enemy
 * from spawnedEnemyList. The death that empties the list spawns the reward items and sets
 * isCompleted. isCompleted is saved and loaded under the unique ID, and a completed portal stays
 * hidden.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UniRx;
using Zenject;


namespace Gardador.SBW
{
    /// <summary>
    /// Portal gimmick that spawns enemies and give item to players
    /// </summary>
    public class FakePortal : MonoBehaviour,
        IAreaConditionSave
    {
        /// <summary>
        /// Each entry spawns exactly one enemy, so repeating an entry spawns that type several
        /// times.
        /// </summary>
        [SerializeField] private EnemySpawnObject[] spawnObjects;
        [SerializeField] private SpawnItemSettings spawnItemSettings;
        [SerializeField] private GameObject model;
        [SerializeField] private GameObject explosionEffectPrefab;

        /// <summary>
        /// Full width of the spawn rectangle; positions are offset by up to half of it each way
        /// from the center.
        /// </summary>
        [Header("生成エリアサイズ(X軸)")]
        [SerializeField] private float spawnableAreaSizeX = 1f;

        [Header("生成エリアサイズ(Z軸)")]
        [SerializeField] private float spawnableAreaSizeZ = 1f;

        [SerializeField] private Transform enemySpawnPointCenter;
        [SerializeField] private Transform itemSpawnPoint;
        [SerializeField] private TriggerEventObserver enterTriggerEvent;
        [SerializeField] private UniqueObjectID uniqueObjectID;

        [Inject] private IEnemySpawner enemySpawner;
        [Inject] private IFieldItemSpawnHelper itemSpawnHelper;

        [SerializeField, SoundGroup] private string triggeredSE = "";
        [SerializeField, SoundGroup] private string laughSE = "";

        /// <summary>
        /// Spawned enemies list
        /// </summary>
        private List<IEnemyBehaviour> spawnedEnemyList = new List<IEnemyBehaviour>();

        /// <summary>
        /// Set only when the reward actually spawns, and never cleared here, so the reward is given
        /// at most once per saved state.
        /// </summary>
        private bool isCompleted = false;

        public void Load(AreaCondition areaCondition)
        {
            int id = uniqueObjectID.ID;
            // With no saved entry the portal keeps its default, not completed.
            if (areaCondition.TryGetGimmickCondition(id, out var condition))
            {
                FakePortalCondition fakePortalCondition = condition as FakePortalCondition;
                isCompleted = fakePortalCondition.IsCompleted;
                // Start applies the same visibility again, so calling Load before or after Start
                // gives the same result.
                SetFakePortalActive(!isCompleted);
            }
        }

        public void Save(AreaCondition areaCondition)
        {
            int id = uniqueObjectID.ID;
            // An existing entry is reused; a new FakePortalCondition is added only when this ID
            // has none.
            if (!areaCondition.TryGetGimmickCondition(id, out var condition))
            {
                condition = new FakePortalCondition();
                areaCondition.TryAddGimmickCondition(id, condition);
            }

            FakePortalCondition fakePortalCondition = condition as FakePortalCondition;
            fakePortalCondition.SetIsCompleted(isCompleted);
        }

        private void Start()
        {
            // When the player enters
            enterTriggerEvent.OnEnter
                .TakeUntilDestroy(this)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    // Hide the model
                    SetFakePortalActive(false);

                    // Spawn effect
                    Instantiate(explosionEffectPrefab, transform.position, transform.rotation);

                    // Spawn enemies
                    SpawnEnemies();

                    // Play sound
                    MasterAudio.PlaySoundAndForget(triggeredSE);
                    // Both sounds start together on the same trigger.
                    MasterAudio.PlaySoundAndForget(laughSE);
                });

            // Enable the gimmick model
            SetFakePortalActive(!isCompleted);

            // Pool caches for enemies
            foreach (var spawnObj in spawnObjects)
            {
                // Pre-pools one instance per entry, matching the one enemy SpawnEnemies creates
                // for each.
                enemySpawner.AddPoolCache(spawnObj, 1);
            }
        }

        /// <summary>
        /// Set the activeness of fake portal model
        /// </summary>
        public void SetFakePortalActive(bool isActive)
        {
            model.SetActive(isActive);
            enterTriggerEvent.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Spawn enemies
        /// </summary>
        private void SpawnEnemies()
        {
            foreach (var spawnObject in spawnObjects)
            {
                EnemySpawnParam param = new EnemySpawnParam()
                {
                    SpawnObject = spawnObject,
                    Position = GetRandomSpawnPoint(),
                    Rotation = transform.rotation,
                    IsLeader = false,
                    IsPlaySpawnEffect = true,
                    IsAddEnemyList = true,
                    IsFitGround = true
                };
                
                EnemyBehaviour enemy = enemySpawner.Spawn(param);
                // The list holds only enemies still alive, so its count tells TrySpawnRewardItem
                // when the ambush is cleared.
                spawnedEnemyList.Add(enemy);

                // Listen enemy's deaths
                enemy.Dead
                    .OnDeadOnceLifeTime()
                    .TakeUntilDestroy(this)
                    .Subscribe(_ =>
                    {
                        // Remove the enemy from hold list
                        spawnedEnemyList.Remove(enemy);

                        // Give item
                        if (TrySpawnRewardItem())
                        {
                            // With three enemies, the first two deaths leave two and then one in
                            // the list and return false; the third empties it, spawns the items
                            // and completes the portal.
                            isCompleted = true;
                        }
                    });
            }
        }

        /// <summary>
        /// Try to spawn reward items
        /// </summary>
        /// <returns>True if spawned</returns>
        private bool TrySpawnRewardItem()
        {
            // Never spawn if it's not the first time
            if (isCompleted)
            {
                return false;
            }

            // Reset not to spawn while enemies are not all killed
            if (spawnedEnemyList.Count > 0)
            {
                // Any enemy still alive holds the reward back until the last one dies.
                return false;
            }

            SpawnRequestItemList itemList = spawnItemSettings.GetSpawnRequestItemList();
            itemSpawnHelper.SpawnAsDropItems(itemList, itemSpawnPoint.position, 2f);
            return true;
        }

        private Vector3 GetRandomSpawnPoint()
        {
            Vector3 point = enemySpawnPointCenter.position;

            // With spawnableAreaSizeX 4, x falls between -2 and 2; y stays at the center's height.
            var x = Random.Range(-spawnableAreaSizeX / 2, spawnableAreaSizeX / 2);
            var z = Random.Range(-spawnableAreaSizeZ / 2, spawnableAreaSizeZ / 2);
            point += new Vector3(x, 0, z);
            return point;
        }

        private void OnDrawGizmos()
        {
            // Draws the spawn rectangle as a nearly flat box in the editor so it can be sized
            // visually.
            Gizmos.DrawWireCube(enemySpawnPointCenter.position, new Vector3(spawnableAreaSizeX, 0.01f, spawnableAreaSizeZ));
        }
    }
}
