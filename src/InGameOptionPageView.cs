/*
 * Adds a player-name panel to the base option page view and exposes it only through its setter
 * interface.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲーム内オプションページのView
    /// </summary>
    public class InGameOptionPageView : BaseOptionPageView
    {
        [SerializeField]
        private StageSelectPlayerNamePanel stageSelectPlayerNamePanel;

        public IStageSelectPlayerNamePanelSetter StageSelectPlayerNamePanel => stageSelectPlayerNamePanel;
    }
}
