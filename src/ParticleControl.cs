/*
 * Five small behaviour tree actions each apply one change to a ParticleSystem taken from a
 * flexible field and report success at once: clear, play, and setting the duration, a constant
 * start lifetime or a constant per-axis start size. Each one requires the particle field to hold a
 * system.
 */
using Arbor;
using Arbor.BehaviourTree;
using Zenject;
using UnityEngine;
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public class ParticleClear : ActionBehaviour
    {
        [SerializeField] private FlexibleBool withChildren = new FlexibleBool(true);
        [SerializeField] private FlexibleField<ParticleSystem> particle;

        protected override void OnExecute()
        {
            // Clear removes the particles already alive; with withChildren, which defaults to
            // true, child systems are cleared as well.
            particle.value.Clear(withChildren.value);
            FinishExecute(true);
        }
    }

    public class ParticleDurationSet : ActionBehaviour
    {
        [SerializeField] private FlexibleField<ParticleSystem> particle;
        [SerializeField] private FlexibleFloat duration;


        protected override void OnExecute()
        {
            // main is a module view whose setters write straight through to the system, so nothing
            // has to be assigned back.
            var main = particle.value.main;
            // Unity accepts a new duration only while the system is stopped.
            main.duration = duration.value;
            FinishExecute(true);
        }
    }

    public class ParticlePlay : ActionBehaviour
    {
        [SerializeField] private FlexibleBool withChildren = new FlexibleBool(true);
        [SerializeField] private FlexibleField<ParticleSystem> particle;

        protected override void OnExecute()
        {
            particle.value.Play(withChildren.value);
            FinishExecute(true);
        }
    }

    public class ParticleStartLifetimeConstantSet : ActionBehaviour
    {
        [SerializeField] private FlexibleField<ParticleSystem> particle;
        [SerializeField] private FlexibleFloat lifeTime;

        protected override void OnExecute()
        {
            var main = particle.value.main;
            // The single-value MinMaxCurve is a constant, replacing any curve or random range set
            // before.
            main.startLifetime = new ParticleSystem.MinMaxCurve(lifeTime.value);
            FinishExecute(true);
        }
    }

    public class ParticleStartScaleConstantSet : ActionBehaviour
    {
        [SerializeField] private FlexibleField<ParticleSystem> particle;
        [SerializeField] private FlexibleVector3 scale;

        protected override void OnExecute()
        {
            var main = particle.value.main;
            var scaleValue = scale.value;
            // Unity uses the per-axis start sizes only while startSize3D is enabled on the module,
            // and this action leaves that setting unchanged.
            main.startSizeX = new ParticleSystem.MinMaxCurve(scaleValue.x);
            main.startSizeY = new ParticleSystem.MinMaxCurve(scaleValue.y);
            main.startSizeZ = new ParticleSystem.MinMaxCurve(scaleValue.z);
            FinishExecute(true);
        }
    }


}
