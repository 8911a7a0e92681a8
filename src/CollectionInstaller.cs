/*
 * Registers the collection screens' data and logic as singletons in a Zenject container. The eight
 * master data assets assigned in the inspector are bound by instance. The container creates the
 * models, the preview generator and the list content builder, filling their constructor parameters
 * from these and any parent bindings. Every binding uses BindInterfacesAndSelfTo, so each object
 * can be resolved by its class or by any interface it implements, and NonLazy, so all are built
 * once installation finishes instead of on first request.
 */
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class CollectionInstaller : MonoInstaller
    {
        // MasterData系
        [SerializeField] private ModelViewerMasterData modelViewerMasterData;
        /// <summary>
        /// Assets set in the inspector; each is passed unchanged to FromInstance, so the container
        /// hands out that exact object rather than a copy or a new one.
        /// </summary>
        [SerializeField] private CollectionKeyData collectionKeyData;
        [SerializeField] private MovieMasterData movieMasterData;
        [SerializeField] private SoundCollectionMasterData soundCollectionMasterData;
        [SerializeField] private SoundEffectGroupNamesMasterData soundEffectGroupNamesMasterData;
        [SerializeField] private CollectionCategoryButtonsData collectionCategoryButtonsData;
        [SerializeField] private ModelPreviewMasterData modelPreviewMasterData;
        [SerializeField] private PictureCollectionMasterData pictureCollectionMasterData;

        public override void InstallBindings()
        {
            // MasterData系
            Container.BindInterfacesAndSelfTo<ModelViewerMasterData>().FromInstance(modelViewerMasterData).AsSingle().NonLazy();
            // The order of these bindings does not set construction order; the container resolves
            // each NonLazy singleton from its dependencies after installing.
            Container.BindInterfacesAndSelfTo<CollectionKeyData>().FromInstance(collectionKeyData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CollectionCategoryButtonsData>().FromInstance(collectionCategoryButtonsData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MovieMasterData>().FromInstance(movieMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundEffectGroupNamesMasterData>().FromInstance(soundEffectGroupNamesMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundCollectionMasterData>().FromInstance(soundCollectionMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ModelPreviewMasterData>().FromInstance(modelPreviewMasterData).AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PictureCollectionMasterData>().FromInstance(pictureCollectionMasterData).AsSingle().NonLazy();

            // Model系
            Container.BindInterfacesAndSelfTo<TitleSubMenuModel>().AsSingle().NonLazy();
            // No instance is supplied here, so AsSingle makes the container construct one shared
            // object per type, and NonLazy forces that at startup.
            Container.BindInterfacesAndSelfTo<TreasureCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<MovieCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<SoundEffectCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PictureCollectionModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PictureCollectionListModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<PictureCollectionExpandModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<CollectionListModel>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ModelPreviewGenerator>().AsSingle().NonLazy();

            // Builder系
            Container.BindInterfacesAndSelfTo<CollectionListItemContentBuilder>().AsSingle().NonLazy();

        }
    }
}
