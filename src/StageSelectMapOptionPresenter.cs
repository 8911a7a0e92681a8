/*
 * Presents the stage select map option page. Page pushes and pops are reported to the stage select
 * map option model. The player name panel is hidden when the main menu exits or the Collection
 * entry is submitted, and shown again on a push or when the main menu is re-entered.
 */
using System.Collections;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
	public class StageSelectMapOptionPresenter : BaseOptionPresenter
	{
		[Inject]
		private StageSelectMapOptionModel stageSelectMapOptionModel;

		private IStageSelectPlayerNamePanelSetter playerNamePanel;
		
		protected override OptionType OptionType => OptionType.StageSelectMap;
		protected override UnityScreenNavigator.Runtime.Core.Page.PageContainer SubPageContainer
			=> UnityScreenNavigator.Runtime.Core.Page.PageContainer.Find(Model.OptionKeyData.StageSelectMapOptionPageContainerKey);

		public override void DidPopExit()
		{
			stageSelectMapOptionModel.OnNextDipPopExit();
		}

		public override IEnumerator WillPushEnter()
		{
			// The model is told before the panel enters and before the base push enter runs.
			stageSelectMapOptionModel.OnWillPushEnterOptionMenu();
			PlayerNamePanelEnter();
			yield return base.WillPushEnter();
		}

		public override IEnumerator Initialize()
		{
			var stageSelectMapOptionPageView = PageView as StageSelectMapOptionPageView;
			playerNamePanel = stageSelectMapOptionPageView.StageSelectPlayerNamePanel;
			
			// The panel starts hidden until a push or a main menu re-entry shows it.
			playerNamePanel.Exit(false);
			Model.OnExitMainMenu
				.TakeUntilDestroy(this)
				.Subscribe(_ =>
				{
					playerNamePanel.Exit();
				});
			
			Model.OnSubmitMainMenu
				.TakeUntilDestroy(this)
				.Subscribe(menu =>
				{
					// Only submitting the Collection entry hides the panel; other entries leave it
					// shown.
					if (menu != OptionButtonType.Collection) return;
					
					playerNamePanel.Exit();
				});

			Model.OnPostWillPopEnterMainMenu
				.TakeUntilDestroy(this)
				.Subscribe(_ => PlayerNamePanelEnter());
			
			yield return base.Initialize();
		}
		
		private void PlayerNamePanelEnter()
		{
			// When the player panel should not be active, the panel is left as it is rather than
			// hidden.
			if (!Model.IsActiveControlPlayerPanel()) return;
			
			playerNamePanel.SetNameText(Model.GetUserName());
			playerNamePanel.SetPlayerColor(Model.GetUserIndex());
			playerNamePanel.Enter();
		}
	}
}
