/*
 * Binds three data assets from the inspector and a FirstDifficultyMenuModel built by the container
 * as singletons; the model's constructor parameters can come from these assets or from parent
 * containers.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class FirstDifficultyInstaller : MonoInstaller
    {
        // MasterData系
        [SerializeField] private MainContainerKeyData mainContainerKeyData;
        [SerializeField] private ScrollViewSettingData scrollViewSettingData;
        [SerializeField] private DifficultyMenuItemData difficultyMenuItemData;

        public override void InstallBindings()
        {
            // MasterData系
            Container.BindInterfacesAndSelfTo<MainContainerKeyData>().FromInstance(mainContainerKeyData).AsSingle().NonLazy();
            // Each asset is served as the exact object assigned in the inspector.
            Container.BindInterfacesAndSelfTo<ScrollViewSettingData>().FromInstance(scrollViewSettingData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DifficultyMenuItemData>().FromInstance(difficultyMenuItemData).AsSingle().NonLazy();

            // Model系
            Container.BindInterfacesAndSelfTo<FirstDifficultyMenuModel>().AsSingle().NonLazy();
        }
    }
}
