/*
 * Zenject installer that creates the SignalBus and declares the start and finish signals. Each
 * fired signal is routed to every IScenarioCutStart or IScenarioCutFinish the container resolves
 * (FromResolveAll).
 */
using Zenject;
using UnityEngine;
using UnityEngine.Assertions;

namespace Gardador.SBW
{
    public class ScenarioCutSignalInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            // Installs the SignalBus that the [Inject] fields and the declarations below rely on.
            SignalBusInstaller.Install(Container);

            Container.DeclareSignal<ScenarioCutStartSignal>();
            Container.DeclareSignal<ScenarioCutFinishSignal>();

            Container.BindSignal<ScenarioCutStartSignal>()
                .ToMethod<IScenarioCutStart>(p => p.OnScenarioCutStart)
                .FromResolveAll();

            Container.BindSignal<ScenarioCutFinishSignal>()
                .ToMethod<IScenarioCutFinish>(p => p.OnScenarioCutFinish)
                .FromResolveAll();
        }
    }
}
