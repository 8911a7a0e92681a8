using System;
using System.Collections.Generic;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="InGameModel"/> で使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IInGameModel
    {
        /// <summary>
        /// Current game state, forwarded so the in-game view can react to it.
        /// </summary>
        IReadOnlyReactiveProperty<GameState> CurrentGameState { get; }
        /// <summary>
        /// Whether an event scene is running.
        /// </summary>
        IReadOnlyReactiveProperty<bool> IsOnEventScene { get; }
        /// <summary>
        /// Fires when a player joins, so per-player UI can be created.
        /// </summary>
        IObservable<IPlayer> OnPlayerAdded { get; }
        /// <summary>
        /// Fires when a player leaves, so that player's UI can be removed.
        /// </summary>
        IObservable<IPlayer> OnPlayerRemoved { get; }

        /// <summary>
        /// Players present at the moment.
        /// </summary>
        IReadOnlyList<IPlayer> Players { get; }

        /// <summary>
        /// ゲームポーズ中の使用可否
        /// </summary>
        bool IsEnableMenuOpen { get; }

        /// <summary>
        /// 画面遷移に使用している PageContainer に登録する key
        /// </summary>
        string MainPageContainerKey { get; }

        /// <summary>
        /// 画面左上に表示するコンボカウンターを表示する Key
        /// </summary>
        string ComboCounterViewKey { get; }

        /// <summary>
        /// 画面左上に表示するスコアを表示する Key
        /// </summary>
        string ScoreViewKey { get; }

        /// <summary>
        /// InGameで使用するKeyデータ
        /// </summary>
        IInGameKeyData InGameKeyData { get; }

        /// <summary>
        /// オプションで使用するKeyデータ
        /// </summary>
        IOptionKeyData OptionKeyData { get; }

        /// <summary>
        /// ミッションで使用するKeyデータ
        /// </summary>
        IMissionKeyData MissionKeyData { get; }

        /// <summary>
        /// リザルトで使用するKeyデータ
        /// </summary>
        IResultKeyData ResultKeyData { get; }

        /// <summary>
        /// ゲームオーバーで使用するKeyデータ
        /// </summary>
        IGameOverKeyData GameOverKeyData { get; }

        #region プロウィー表示系

        /// <summary>
        /// Fires with the message to show when an unlock is announced.
        /// </summary>
        IObservable<IMessageData> OnUnlockRequested { get; }

        #endregion // プロウィー表示系
        
        /// <summary>
        /// Mission 管理モジュール
        /// </summary>
        IMissionModelSetter MissionModel { get; }

        /// <summary>
        /// チュートリアル管理
        /// </summary>
        ITutorialModel TutorialModel { get; }

        /// <summary>
        /// 画面内ガイドメッセージ管理モジュール
        /// </summary>
        IInGameOptionModel InGameOptionModel { get; }

        /// <summary>
        /// Model for the in-game stage map.
        /// </summary>
        IStageMapModel StageMapModel { get; }

        /// <summary>
        /// 特定のミッションメッセージを表示するリクエストを行う
        /// </summary>
        void MissionGuidMessageRequest(MissionGuidMessageData data);

        /// <summary>
        /// ポーズメニューの使用の可否を設定する
        /// </summary>
        void SetEnableMenuOpen(bool isEnable);
    }
}
