/*
 * Adds the player name panel to the shared option page view and exposes it only through its setter
 * interface.
 */
using UnityEngine;

namespace Gardador.SBW
{
	public class StageSelectMapOptionPageView : BaseOptionPageView
	{
		[SerializeField] private StageSelectPlayerNamePanel stageSelectPlayerNamePanel;
		public IStageSelectPlayerNamePanelSetter StageSelectPlayerNamePanel => stageSelectPlayerNamePanel;
	}
}
