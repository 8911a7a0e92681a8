/*
 * Runs a block that breaks when a snowball damages it, when it is drill-kicked, or when a
 * countdown ends. The countdown starts the first time a player lands on the top trigger. Breaking
 * stops the countdown, spawns an effect at the collider centre, plays a sound, notifies the
 * obstacle event and destroys the block. While a player is inside the bottom trigger, the block's
 * rigidbody is held kinematic.
 */
using Zenject;
using DarkTonic.MasterAudio;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class BreakableBlock : MonoBehaviour
    {
        [SerializeField, SoundGroup]
        private string crackSE = "";
        [SerializeField, SoundGroup]
        private string breakSE = "";
        [SerializeField]
        private Rigidbody rigidBody;
        [SerializeField]
        private DamageReciever damageReciever;
        [SerializeField]
        private DrillKickReciever drillKickReciever;
        [SerializeField]
        private TriggerEventObserver topTriggerEvent;
        [SerializeField]
        private TriggerEventObserver bottomTriggerEvent;
        [SerializeField]
        private GameObject breakEffect;
        [SerializeField]
        private BoxCollider boxCollider;
        [SerializeField]
        private BreakableBlockSettings settings;
        [SerializeField]
        private SimpleAnimancerClipPlayer clipPlayer;
        [Inject]
        private IDestroyObstacleEventTrigger destroyObstacleEvent;

        private InternalTimer timer;

        private void Awake()
        {
            timer = new(this);
        }

        private void Start()
        {
            topTriggerEvent
                .OnEnter
                .TakeUntilDestroy(this)
                .Where(_ => timer.IsActive == false)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(_ =>
                {
                    StartCountDown();
                });

            damageReciever
                .OnRecieved
                .TakeUntilDestroy(this)
                .Subscribe(recievedDamage =>
                {
                    // Only snowball damage breaks the block; other damage sources are ignored.
                    if (recievedDamage.Damage.Source == DamageSource.SnowBall)
                    {
                        Break();
                    }
                });

            drillKickReciever
                .OnRecieved
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Break();
                });

            timer
                .OnFinished
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    Break();
                });

            bottomTriggerEvent
                .OnEnter
                .TakeUntilDestroy(this)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(other =>
                {
                    // Physics does not move the block while a player is under it; exiting the
                    // bottom trigger restores normal physics.
                    rigidBody.isKinematic = true;
                });

            bottomTriggerEvent
                .OnExit
                .TakeUntilDestroy(this)
                .Where(other => other.gameObject.CompareTag("Player"))
                .Subscribe(_ =>
                {
                    rigidBody.isKinematic = false;
                });
        }

        private void StartCountDown()
        {
            timer.Start(settings.BreakTime);
            clipPlayer.Play();
            MasterAudio.PlaySoundAndForget(crackSE);
        }

        private void Break()
        {
            // Stops the countdown so a break from damage or a kick cannot be followed by the timer
            // firing Break again.
            timer.Stop();

            var spawnPosOffset = boxCollider.center;
            var spawnPos = boxCollider.transform.position + spawnPosOffset;
            Instantiate(breakEffect, spawnPos, transform.rotation);

            MasterAudio.PlaySoundAndForget(breakSE);

            destroyObstacleEvent.Notify(FieldObstacleID.BreakableBlock);

            // Destroying the GameObject triggers the spawn point's OnDestroyAsObservable handler,
            // which starts the respawn timer.
            Destroy(gameObject);
        }
    }
}
