/*
 * Gives the difficulty menu its container key and item data, and forwards the title menu resets to
 * the title sub-menu model.
 */
using UnityEngine.AddressableAssets;
using Zenject;

namespace Gardador.SBW
{
    public class DifficultyMenuModel : IDifficultyMenuModelSetter, IDifficultyMenuModel
    {
        [Inject]
        private IMainContainerKeyData mainContainerKeyData;
        [Inject]
        private IDifficultyMenuItemData itemData;
        [Inject]
        private IDemoMovieModelSetter demoMovieModel;
        [Inject]
        private ITitleSubMenuModelSetter titleSubMenuModel;
        [Inject]
        private ISystemOptionSettings systemOptionSettings;

        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public IDifficultyMenuItemData ItemData => itemData;

        public void ResetTitleMenuButtonList()
        {
            titleSubMenuModel.ResetTitleMenuButtonList();
        }

        public void ResetTitleMenuCursor()
        {
            titleSubMenuModel.ResetTitleMenuCursor();
        }

        /// <summary>
        /// Starts the opening demo scene transition through the demo movie model without awaiting
        /// it, then stores the chosen difficulty in the system options.
        /// </summary>
        public void NextScene(DifficultyType type, AssetReferenceScene scene)
        {
            demoMovieModel.TransitionOPDemoSceneAsync(scene);
            systemOptionSettings.SetDifficulty(type);
        }
    }
}
