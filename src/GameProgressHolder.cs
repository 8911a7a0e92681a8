/*
 * Holds the live GameProgress and keeps it in step with save data. On load it copies the saved
 * world and stage in, and just before a save it writes the current values back into the outgoing
 * GameSaveData. Initialize must run for either subscription to exist, and Dispose ends both. Every
 * change, including one caused by loading, goes through SetProgress and is pushed to
 * OnProgressChanged subscribers.
 */
using System;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// プログレスの保持・更新
    /// </summary>
    public class GameProgressHolder : IGameProgressSetter, IGameProgressHolder, IInitializable, IDisposable
    {
        [Inject] private ISaveLoadEvent saveLoadEvent;

        // 進行状況情報
        private readonly GameProgress progress = new GameProgress();
        public IGameProgress Progress => progress;

        // プログレスの変更時初回、離脱時に破棄
        private readonly CompositeDisposable disposables = new CompositeDisposable();
        // Isetter からの進行状況変更時に行うリアクション
        private readonly Subject<IGameProgress> onProgressChanged = new Subject<IGameProgress>();
        public IObservable<IGameProgress> OnProgressChanged => onProgressChanged;

        public void Initialize()
        {
            saveLoadEvent.OnSavedataLoaded
                .Subscribe(result => Load(result.GameSave.Progress))
                .AddTo(disposables);

            saveLoadEvent.OnBeforeSaveGameData
                .Subscribe(gameSaveData => Save(gameSaveData))
                .AddTo(disposables);
        }

        public void Dispose()
        {
            disposables.Dispose();
        }

        public void SetProgress(int world, int stage)
        {
            progress.SetProgress(world, stage);

            // Emitted on every call, even when the values did not change, and always with the same
            // progress instance.
            onProgressChanged.OnNext(progress);
        }


        /// <summary>
        /// Example with progress at world 2, stage 3: (1, 9) and (2, 3) are unlocked, while (2, 4)
        /// and (3, 1) are locked.
        /// </summary>
        public bool IsStageUnlocked(int world, int stage)
        {
            // 進行度ワールドより前にあるステージなら
            if (world < progress.World)
                return true;

            // 進行度ワールドで、進行度ステージと同じかそれより前にあるステージなら
            if (world == progress.World && stage <= progress.Stage)
                return true;

            // それ以外は問答無用でロック
            return false;
        }

        /// <summary>
        /// データのロード
        /// </summary>
        /// <param name="loadedProgress"></param>
        private void Load(IGameProgress loadedProgress)
        {
            // Routed through SetProgress rather than assigning directly, so subscribers also hear
            // about loaded progress.
            SetProgress(loadedProgress.World, loadedProgress.Stage);
        }

        private void Save(GameSaveData gameSaveData)
        {
            // 最新の情報をセーブデータに格納する
            gameSaveData.Progress.SetProgress(progress.World, progress.Stage);
        }
    }
}
