namespace Gardador.SBW
{
    /// <summary>
    /// Setter side of the game-over model: raises button events and runs continue, retry or return
    /// to stage select.
    /// </summary>
    public interface IGameOverModelSetter : IGameOverModel
    {
        /// <summary>
        /// 指定したボタンタイプのラベルテキストKeyを取得する
        /// </summary>
        string FindButtonLabelTextKey(GameOverButtonType type);

        /// <summary>
        /// コンティニューボタンが押されたときのイベントを発行
        /// </summary>
        void NotifyContinuePressed();

        /// <summary>
        /// リトライボタンが押された時のイベントを発行
        /// </summary>
        void NotifyRetryPressed();

        /// <summary>
        /// コンティニューする
        /// </summary>
        void Continue();

        /// <summary>
        /// やり直す
        /// </summary>
        void Retry();

        /// <summary>
        /// ステージセレクト画面を表示する
        /// </summary>
        /// <param name="worldNumber"> ステージセレクトマップを表示するワールド番号 </param> 
        void LoadStageSelectMapScene(int worldNumber);
    }
}
