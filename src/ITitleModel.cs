/*
 * Read side of the title screen model. It holds navigation keys for the main and title containers
 * and for the file select, option, title menu and difficulty views. It also holds reset signals
 * for the button list and cursor, the visible button types with the selected index, player input,
 * collection keys, and the demo movie and save/load event hooks.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface ITitleModel
    {
        string MainPageContainerKey { get; }
        string TitlePageContainerKey { get; }
        string TitleLogoKey { get; }
        string FileSelectMenuViewKey { get; }
        string TopOptionViewKey { get; }
        string TitleMenuViewKey { get; }
        string DifficultyMenuViewKey { get; }
        IObservable<Unit> OnResetButtonList { get; }
        IObservable<Unit> OnResetCursor { get; }
        ICollectionKeyData CollectionKeyData { get; }
        PlayerInput PlayerInput { get; }
        IReadOnlyList<TitleMenuButtonType> ShowTitleMenuButtonTypeList { get; }
        int SelectButtonIndex { get; }
        IDemoMovieModelSetter DemoMovieModel { get; }
        ISaveLoadEventSetter SaveLoadEvent { get; }
    }
}
