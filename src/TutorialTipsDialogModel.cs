/*
 * Gathers the tutorial model, the tips dialog data and the main page and modal container keys, all
 * supplied by injection, so code that shows the tips dialog can reach them through one object.
 */
using Zenject;

namespace Gardador.SBW
{
    public class TutorialTipsDialogModel : ITutorialTipsDialogModel
	{
        [Inject]
        private IMainContainerKeyData mainContainerKeyData;
        [Inject]
        private ITutorialModel        tutorialModel;
        [Inject]
        private ITipsDialogData       tipsDialogDataList;

        public ITutorialModel TutorialModel => tutorialModel;
        public ITipsDialogData TipsDialogDataList => tipsDialogDataList;

        public string MainPageContainerKey => mainContainerKeyData.MainPageContainerKey;
        public string MainModalContainerKey => mainContainerKeyData.MainModalContainerKey;
    }
}
