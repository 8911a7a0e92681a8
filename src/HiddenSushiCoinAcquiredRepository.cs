/*
 * Keeps the list of hidden coin ids collected in the current world and copies it to and from the
 * game save. After Initialize the repository listens for load and save events. On load, the
 * save-data object replays its stored world and ids through the repository interface. On save, the
 * save data receives a copy of the current state.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    [Serializable]
    public class HiddenSushiCoinAcquiredRepositorySaveData
    {
        /// <summary>
        /// -1 means that no world has been recorded, which matches the repository's reset value in
        /// NewGame.
        /// </summary>
        [UnityEngine.SerializeField] private int worldNo = -1;
        [UnityEngine.SerializeField] private List<int> acquiredIds = new List<int>();

        public void Clear()
        {
            worldNo = -1;
            acquiredIds.Clear();
        }

        public void Save(int worldNo, IReadOnlyList<int> acquiredIds)
        {
            this.worldNo = worldNo;
            this.acquiredIds.Clear();

            foreach (var id in acquiredIds)
            {
                this.acquiredIds.Add(id);
            }
        }

        /// <summary>
        /// Resets first so ids from the previous session do not mix in. UpdateWorld then sets the
        /// world without clearing anything more, since the list is already empty, and Acquire
        /// re-adds each id while dropping duplicates.
        /// </summary>
        public void Load(IHiddenSushiCoinAcquiredRepository repository)
        {
            repository.NewGame();
            repository.UpdateWorld(worldNo);

            foreach (var id in acquiredIds)
            {
                repository.Acquire(id);
            }
        }
    }

    public class HiddenSushiCoinAcquiredRepository : IHiddenSushiCoinAcquiredRepository, IInitializable, IDisposable
    {
        [Inject] private ISaveLoadEvent saveLoadEvent;

        private List<int> acquiredIds = new List<int>();
        private int worldNo = -1;
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        void  IHiddenSushiCoinAcquiredRepository.NewGame()
        {
            worldNo = -1;
            acquiredIds.Clear();
        }

        /// <summary>
        /// Collected ids belong to a single world: moving from world 1 to world 2 empties the list,
        /// while calling again with 2 keeps it.
        /// </summary>
        void IHiddenSushiCoinAcquiredRepository.UpdateWorld(int worldNo)
        {
            if (this.worldNo != worldNo)
            {
                acquiredIds.Clear();
            }
            this.worldNo = worldNo;
        }

        bool IHiddenSushiCoinAcquiredRepository.IsAcquired(int id)
        {
            return acquiredIds.Contains(id);
        }

        void IHiddenSushiCoinAcquiredRepository.Acquire(int id)
        {
            if (acquiredIds.Contains(id)) return;

            acquiredIds.Add(id);
        }

        public void Initialize()
        {
            saveLoadEvent.OnSavedataLoaded
                .Subscribe(result => 
                {
                    result.GameSave.HiddenSushiCoinAcquiredSaveData.Load(this);
                })
                .AddTo(disposables);

            saveLoadEvent.OnBeforeSaveGameData
                .Subscribe(gameSaveData =>
                {
                    // Save copies the ids one by one, so the save data does not share the live
                    // list.
                    gameSaveData.HiddenSushiCoinAcquiredSaveData.Save(worldNo, acquiredIds);
                })
                .AddTo(disposables);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
