using UniRx;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="FileSelectModel"/> で使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IFileSelectModel
    {
        /// <summary>
        /// 画面遷移に使用している PageContainer に登録する key
        /// </summary>
        string MainPageContainerKey { get; }

        /// <summary>
        /// モーダル表示に使用している ModalContainer に登録する key
        /// </summary>
        string MainModalContainerKey { get; }

        /// <summary>
        /// 難易度選択メニューに使用するKey
        /// </summary>
        string DifficultyMenuViewKey { get; }

        /// <summary>
        /// ファイルセレクトで使用するKeyデータ
        /// </summary>
        IFileSelectKeyData FileSelectKeyData { get; }

        /// <summary>
        /// InputActionMapの切り替え処理
        /// </summary>
        InputActionMapSwitcher InputActionMapSwitcher { get; }

        /// <summary>
        /// UIに使用するGamepadアクション
        /// </summary>
        Gardador.SBW.InputImposter.InputActions.UIActions UIActions { get; }

        /// <summary>
        /// 削除処理に使用するセーブデータのインデックス
        /// </summary>
        int DeleteFileIndex { get; }

        /// <summary>
        /// ロード後処理のトリガー
        /// </summary>
        ISaveLoadEventSetter SaveLoadEvent { get; }

        /// <summary>
        /// セーブデータ保持オブジェクト
        /// </summary>
        ISaveDataHolder SaveDataHolder { get; }

        /// <summary>
        /// ステージ画像のマスターデータ
        /// </summary>
        IStageImageMasterData StageImageMasterData { get; }

        /// <summary>
        /// ファイルセレクト画面のボタンデータ
        /// </summary>
        IFileSelectButtonData FileSelectButtonData { get; }

        /// <summary>
        /// 実績のサービスインスタンス
        /// </summary>
        IAchievementService AchievementService { get; }

        /// <summary>
        /// ステージリストの設定
        /// </summary>
        IStageListSettings StageListSettings { get; }

        /// <summary>
        /// スタートボタンが押された、ローディング中か
        /// </summary>
        bool IsLoadingSavedata { get; set; }
    }

    /// <summary>
    /// <see cref="IFileSelectModel"/> で使用するセッターメソッドを所有する
    /// </summary>
    public interface IFileSelectModelSetter : IFileSelectModel
    {
        /// <summary>
        /// 削除ファイルのインデックスをセットする
        /// </summary>
        void SetDeleteFileIndex(int value);

        /// <summary>
        /// Swaps the InputActionMapSwitcher to one built from the given PlayerInput, so input
        /// routing follows whichever player took control.
        /// </summary>
        void SetInputActionMapSwitcher(PlayerInput playerInput);

        /// <summary> InputImposter再設定時のボタンリスト更新 </summary>
        void ResetTitleMenuButtonList();

        /// <summary> InputImposter再設定時のカーソル更新 </summary>
        void ResetTitleMenuCursor();
    }
}
