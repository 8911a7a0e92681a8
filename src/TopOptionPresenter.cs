/*
 * Sets up the shared option presenter for the top option menu and resets the title sub-menu on
 * exit. Its button list is reset before the base exit runs, and its cursor after the page has
 * popped.
 */
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine.Localization;
using UnityScreenNavigator.Runtime.Core.Page;
using System.Collections;
using Gardador.SBW;
using Zenject;

namespace Gardador.SBW
{
    public class TopOptionPresenter : BaseOptionPresenter
    {
        [Inject] ITitleSubMenuModelSetter titleSubMenuModel;

        protected override OptionType OptionType => OptionType.Top;

        protected override PageContainer SubPageContainer
            => PageContainer.Find(Model.OptionKeyData.TopOptionPageContainerKey);

        public override void DidPopExit()
        {
            titleSubMenuModel.ResetTitleMenuCursor();
        }

        public override IEnumerator WillPopExit()
        {
            titleSubMenuModel.ResetTitleMenuButtonList();

            yield return base.WillPopExit();
        }
    }
}
