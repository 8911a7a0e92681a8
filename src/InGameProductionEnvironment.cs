/*
 * Zenject installer for the production in-game scene: it binds the serialized StageListData asset,
 * CurrentArea and AreaSceneLoader as eagerly created singletons under their own types and all
 * their interfaces.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class IngameProductionEnvironment : MonoInstaller
    {
        [SerializeField] private StageListData stageListData;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<StageListData>().FromInstance(stageListData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CurrentArea>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AreaSceneLoader>().AsSingle().NonLazy();
        }
    }
}
