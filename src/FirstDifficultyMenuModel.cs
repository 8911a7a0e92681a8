/*
 * A difficulty menu model for use without a title sub-menu, so both reset methods do nothing.
 * Choosing a difficulty first starts a new game through the save/load event, then begins the
 * opening demo transition without awaiting it, and finally stores the difficulty.
 */
using UnityEngine.AddressableAssets;
using Zenject;

namespace Gardador.SBW
{
    public class FirstDifficultyMenuModel : IDifficultyMenuModelSetter, IDifficultyMenuModel
    {
        [Inject]
        private IMainContainerKeyData mainContainerKeyData;
        [Inject]
        private IDifficultyMenuItemData itemData;
        [Inject]
        private IDemoMovieModelSetter demoMovieModel;
        [Inject]
        private ISystemOptionSettings systemOptionSettings;
        [Inject]
        private ISaveLoadEventSetter saveLoadEvent;

        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public IDifficultyMenuItemData ItemData => itemData;

        public void ResetTitleMenuButtonList()
        {
        }

        public void ResetTitleMenuCursor()
        {
        }

        public void NextScene(DifficultyType type, AssetReferenceScene scene)
        {
            saveLoadEvent.NewGame();
            demoMovieModel.TransitionOPDemoSceneAsync(scene);
            systemOptionSettings.SetDifficulty(type);
        }
    }
}
