/*
 * Exposes three master data assets assigned in the inspector to the container as eagerly built
 * singletons, each resolvable by its class or its interfaces.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class EventInstaller : MonoInstaller
    {
        // MasterData系
        [SerializeField] private SkipMasterData skipMasterData;
        [SerializeField] private StageListData stageListData;
        [SerializeField] private DemoSceneSpeakerMasterData demoSceneSpeakerMasterData;

        public override void InstallBindings()
        {
            // MasterData系
            Container.BindInterfacesAndSelfTo<SkipMasterData>().FromInstance(skipMasterData).AsSingle().NonLazy();
            // Same pattern as above: the serialized asset itself becomes the single instance.
            Container.BindInterfacesAndSelfTo<StageListData>().FromInstance(stageListData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DemoSceneSpeakerMasterData>().FromInstance(demoSceneSpeakerMasterData).AsSingle().NonLazy();
        }
    }
}
