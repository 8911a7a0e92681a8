/*
 * Wraps an AchievementSteam backend behind IAchievementService and forwards unlock, query, clear
 * and activity calls to it. Initialize starts two fire-and-forget UniTask loops. The first starts
 * the backend, polls every frame until the backend reports initialized, then sets the flag and
 * runs the callbacks registered through OnInitialized. The second waits for that flag, then calls
 * the backend's Update once per Update player loop, indefinitely.
 */
using System;
using Cysharp.Threading.Tasks;
using Zenject;

namespace Gardador.SBW
{
    public class AchievementService : IAchievementService, IInitializable
    {
        public bool Initialized
        {
            get { return this.initialized; }
        }

        private Action onInitialized;

        private bool initialized = false;

        private AchievementActual achievementActual = new AchievementSteam();

        public void Initialize()
        {
            this.InitializeProc().Forget();
            this.UpdateProc().Forget();
        }

        /// <summary>
        /// 初期化が完了を通知する
        /// </summary>
        /// <param name="action"></param>
        public void OnInitialized(Action action)
        {
            // A listener registered after initialization runs at once, because the stored delegate
            // is invoked only when InitializeProc finishes.
            if (this.Initialized)
            {
                action.Invoke();
                return;
            }
            this.onInitialized += action;
        }

        private async UniTaskVoid InitializeProc()
        {
            this.achievementActual.Start();
            while (!this.achievementActual.IsInitialized())
            {
                await Cysharp.Threading.Tasks.UniTask.Yield();
            }

            this.initialized = true;
            if (this.onInitialized != null)
            {
                this.onInitialized();
            }
        }

        /// <summary>
        /// 実績を解除する
        /// </summary>
        /// <param name="achievement"></param>
        /// <param name="gamePlayerID"></param>
        public void Unlock(AchievementID achievement, int gamePlayerID = -1)
        {
            // The default player ID of -1 is passed to the backend unchanged.
            this.achievementActual.Unlock(achievement, gamePlayerID);
            UnityEngine.Debug.Log($"Achievement Unlocked : {achievement}");
        }

        public bool IsUnlocked(AchievementID achievement)
        {
            return this.achievementActual.IsUnlocked(achievement);
        }

        public void Clear(AchievementID achievement)
        {
            this.achievementActual.Clear(achievement);
        }

        public void ResetActivities(int gamePlayerID)
        {
            this.achievementActual.ResetActivities(gamePlayerID);
        }

        public void RefreshActivities(int gamePlayerID, ActivityID startActivityID, ActivityID endActivityID, bool isTerminateAll)
        {
            this.achievementActual.RefreshActivities(gamePlayerID, startActivityID, endActivityID, isTerminateAll);
        }

        private async UniTaskVoid UpdateProc()
        {
            while (true)
            {
                while (!this.Initialized)
                {
                    await Cysharp.Threading.Tasks.UniTask.Yield();
                }

                // The backend's Update only starts after initialization completes, and the outer
                // loop never exits.
                this.achievementActual.Update();
                await Cysharp.Threading.Tasks.UniTask.Yield(Cysharp.Threading.Tasks.PlayerLoopTiming.Update);
            }
        }
    }
}
