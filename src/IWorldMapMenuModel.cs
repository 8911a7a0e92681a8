/*
 * Read side of the world map menu model. It holds open, close and enter streams; the container
 * key; world master data, the item placement resolver and the hidden tom condition repository; the
 * input switcher and UI actions; the current and cleared world; open and loading flags; the
 * controlling user; and whether a player panel is active.
 */
using Cysharp.Threading.Tasks;
using static Gardador.SBW.InputImposter.InputActions;
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IWorldMapMenuModel
    {
        IObservable<Unit> OnOpenWorldMapMenu { get; }
        IObservable<Unit> OnCloseWorldMapMenu { get; }
        IObservable<Unit> OnPushEnterWorldMapMenu { get; }
        string MainPageContainerKey { get; }
        IWorldMasterData WorldMasterData { get; }
        IItemPlacementResolver ItemPlacementResolver {  get; }
        IHiddenTomConditionRepository HiddenTomConditionRepository { get; }
        InputActionMapSwitcher InputActionMapSwitcher { get; }
        UIActions UIActions { get; }
        int CurrentWorld { get; }
        int ClearWorld { get; }
        bool IsOpened { get; }
        bool IsLoading { get; }

        (int playerIndex, string playerName) GetUser();
        bool IsActiveControlPlayerPanel();
    }
}
