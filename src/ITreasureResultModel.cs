/*
 * Treasure result screen state: container and view keys, the result treasure data to show, icon
 * sprite master data and the item repository, an exit stream, and the input map switcher with its
 * UI actions.
 */
using static Gardador.SBW.InputImposter.InputActions;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface ITreasureResultModel
    {
        string MainPageContainerKey { get; }
        string TreasureResultViewKey { get; }
        IResultTreasureData ShowResultTreasureData { get; }
        IItemIconSpriteMasterData ItemIconSpriteMasterData { get; }
        IItemDataRepository ItemDataRepository { get; }
        IObservable<Unit> OnExit { get; }
        InputActionMapSwitcher InputActionMapSwitcher { get; }
        UIActions UIActions { get; }
    }
}
