/*
 * Three actions drive particle effects. ParticlePlayerPlayAndStopWait captures a player in
 * OnStart, plays it, waits until it stops playing and stops it in OnEnd. ParticlePlayerStopWait
 * only waits until the player is no longer alive. ParticlePlayerSpawnFromPool hands a spawn
 * object, position and rotation to the injected pool. An unset player or spawn object ends each
 * action with success.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    /// <summary>
    /// パーティクルプレイヤーを再生して、再生が終わるまで待つ
    /// </summary>
    public class ParticlePlayerPlayAndStopWait : ActionBehaviour
    {
        [SerializeField] private FlexibleField<ParticlePlayer> particlePlayer;

        /// <summary>
        /// Captured once per start, so every poll and OnEnd act on the same player even if the
        /// field changes meanwhile.
        /// </summary>
        private ParticlePlayer particlePlayerValue;
        protected override void OnStart()
        {
            particlePlayerValue = particlePlayer.value;
            if (particlePlayerValue == null)
            {
                return;
            }

            particlePlayerValue.Play(true);
        }
        protected override void OnExecute()
        {
            if (particlePlayerValue == null)
            {
                FinishExecute(true);
                return;
            }

            if (!particlePlayerValue.IsPlaying())
            {
                FinishExecute(true);
            }
        }

        protected override void OnEnd()
        {
            if(particlePlayerValue == null) { return; }
            // The player is stopped whenever the action ends, whether or not it had already
            // stopped playing.
            particlePlayerValue.StopParticle();
        }
    }

    /// <summary>
    /// パーティクルをプールから生成する
    /// </summary>
    public class ParticlePlayerSpawnFromPool : ActionBehaviour
    {
        [SerializeField] private FlexibleField<ParticlePlayerSpawnObject> particle;
        [SerializeField] private FlexibleVector3 position;
        [SerializeField] private FlexibleQuaternion rotation;

        /// <summary>
        /// Filled by Zenject injection, so the action has to be injected by a container that binds
        /// IInGameParticlePool.
        /// </summary>
        [Inject] private IInGameParticlePool particlePool;

        protected override void OnExecute()
        {
            var particleValue = particle.value;
            if (particleValue == null)
            {
                FinishExecute(true);
                return;
            }

            particlePool.Spawn(particleValue, position.value, rotation.value);
            FinishExecute(true);
        }
    }

    /// <summary>
    /// パーティクルプレイヤーが停止するまで待つ
    /// </summary>
    public class ParticlePlayerStopWait : ActionBehaviour
    {
        [SerializeField] private FlexibleField<ParticlePlayer> particlePlayer;

        private ParticlePlayer particlePlayerValue;
        protected override void OnStart()
        {
            particlePlayerValue = particlePlayer.value;
        }
        protected override void OnExecute()
        {
            if (particlePlayerValue == null)
            {
                FinishExecute(true);
                return;
            }

            // Unlike the play-and-wait action, this one neither starts nor stops the player; it
            // only polls it on each execution.
            if(!particlePlayerValue.IsAlive())
            {
                FinishExecute(true);
            }
        }
    }
}
