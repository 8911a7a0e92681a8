/*
 * World map menu writes: open the menu for a player index, close it, enter it, set the input
 * switcher, check a world's selection, and load that world's stage select scene.
 */
using Cysharp.Threading.Tasks;
using System.Threading;
using UniRx;
using UniRx.Triggers;

namespace Gardador.SBW
{
    public interface IWorldMapMenuModelSetter : IWorldMapMenuModel
    {
        void OpenWorldMapMenu(int playerIndex);
        void CloseWorldMapMenu();
        void PushEnterWorldMapMenu();
        void SetInputActionMapSwitcher(InputActionMapSwitcher inputActionMapSwitcher);
        bool IsSelectedStageSelectMap(int worldId);
        /// <summary>
        /// Returns a bool result. The default token is CancellationToken.None, which never cancels.
        /// </summary>
        UniTask<bool> LoadStageSelectSceneAsync(int worldId, CancellationToken cancellationToken = default);
    }
}
