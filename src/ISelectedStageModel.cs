using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{

    /// <summary>
    /// Which world and stage are selected, plus the show and hide events for the stage select map
    /// UI.
    /// </summary>
    public interface ISelectedStageModel
    {
        int LastPlayedWorld { get; }
        int World { get; }
        int Stage { get; }
        /// <summary>
        /// Emits an int each time the map UI is shown.
        /// </summary>
        IObservable<int> OnShowStageSelectMapUI { get; }
        IObservable<int> OnHideStageSelectMapUI { get; }

        /// <summary> 表示状態によって設定したい場合に OnChangeActiveGameObjects を ChangeActiveGameObjects の引数 isActive で購読して、オープン/クローズ処理に利用 </summary>
        IObservable<bool> OnChangeActiveGameObjects { get; }

        /// <summary>
        /// Settable on the read-only interface, so consumers can change it directly.
        /// </summary>
        bool IsChangeActiveGameObjects { get; set; }

        bool IsLoadingScene { get; }

        /// <summary> ワールド名を強制的に出すか </summary>
        bool IsForciblyShowWorldName { get; }

        /// <summary> ステージセレクトのマップオブジェクトを表示するか </summary>
        bool IsActiveMapObjects { get; }

        /// <summary> return: (ワールド, ステージ) </summary>
        (int world, int stage) CalculateStageAtSaveData();
    }

}
