/*
 * Creates a breakable block as a child at start and re-creates it after it is destroyed.
 * Destruction starts a respawn timer; when the timer ends and canRespawn is set, the point is
 * marked spawnable. Update then respawns the block only while no player is inside the respawn-area
 * trigger, so a block never appears on top of the player.
 */
using UniRx;
using UniRx.Triggers;
using Zenject;
using System;
using UnityEngine;

namespace Gardador.SBW
{
    public class BreakableBlockSpawnPoint : MonoBehaviour
    {
        [SerializeField]
        private BreakableBlock blockPrefab;
        [SerializeField]
        private ParticlePlayer respawnEffect;
        [SerializeField]
        private TriggerEventObserver respawnAreaTrigger;
        [SerializeField]
        private bool canRespawn;
        [SerializeField]
        private BreakableBlockSettings settings;
        [Inject]
        private DiContainer container;

        private BreakableBlock breakableBlock;
        //リスポーン可能な範囲にいるかどうか
        private bool isValidatedArea = true;
        private InternalTimer timer;
        /// <summary>
        /// Set by the timer and cleared by Spawn, so each timer finish gives at most one respawn.
        /// </summary>
        private bool isSpawnable;

        private void Awake()
        {
            timer = new(this);
        }

        private void Start()
        {
            //初回スポーン
            Spawn();

            timer
                .OnFinished
                .Where(_ => canRespawn)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    isSpawnable = true;
                });

            respawnAreaTrigger
                .OnEnter
                .TakeUntilDestroy(this)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(_ =>
                {
                    isValidatedArea = false;
                });

            respawnAreaTrigger
                .OnExit
                .TakeUntilDestroy(this)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(_ =>
                {
                    isValidatedArea = true;
                });
        }

        private void Update()
        {
            if (!isSpawnable)
            {
                return;
            }
            // While the player stays in the area the flag stays set, and the respawn happens on
            // the first frame after they leave.
            if (isValidatedArea)
            {
                Respawn();
            }
        }

        private void Respawn()
        {
            Spawn();
            respawnEffect.Play(true);
        }

        private void Spawn()
        {
            //もし破壊されていなければ,前のブロックを削除
            if(breakableBlock != null)
            {
                GameObject.Destroy(breakableBlock.gameObject);
                breakableBlock = null;
            }

            //ブロック作成
            breakableBlock = container.InstantiatePrefabForComponent<BreakableBlock>(
                blockPrefab, transform);

            breakableBlock.transform.localPosition = Vector3.zero;

            //ブロックが破壊されたときの処理
            breakableBlock
                .gameObject
                .OnDestroyAsObservable()
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // Each new block gets its own subscription, so whichever block is destroyed
                    // clears the reference and starts the wait of settings.RespawnInterval.
                    breakableBlock = null;
                    timer.Start(settings.RespawnInterval);
                });

            isSpawnable = false;
        }
    }
}
