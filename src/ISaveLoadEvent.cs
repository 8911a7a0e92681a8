/*
 * Read side of save and load handling: the save slot summaries and selected slot number, flags for
 * each operation in progress plus a busy flag and a dirty flag for system data, and observables
 * raised around summary loading, loading, saving, deleting and starting a new game.
 */
using System;
using UniRx;

namespace Gardador.SBW
{

    public interface ISaveLoadEvent
    {
        SaveDataFileInfo[] FileInfos { get; }

        int SaveFileNumber { get; }

        bool Loading { get; }
        bool Saving { get; }

        bool LoadingSummaries { get; }
        bool Deleting { get; }
        bool Busying { get; }
        bool IsDirtySystemSaveData { get; }

        IObservable<SaveDataFileInfo> OnSummaryLoaded { get; }

        IObservable<Unit> OnAllSummariesLoaded { get; }

        IObservable<GameLoadResult> OnSavedataLoaded { get; }

        IObservable<GameSaveResult> OnSavedataSaved { get; }

        IObservable<GameDeleteResult> OnSavedataDeleted { get; }

        /// <summary>
        /// Emits the SystemSaveData object itself rather than a result type, unlike
        /// OnSavedataSaved.
        /// </summary>
        IObservable<SystemSaveData> OnBeforeSaveSystemData { get; }

        IObservable<GameSaveData> OnBeforeSaveGameData { get; }

        IObservable<Unit> OnAfterSavedataLoaded { get; }

        IObservable<Unit> OnNewGameStarted { get; }
    }

}
