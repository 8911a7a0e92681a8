/*
 * View node for one mission. The read side gives the node's mission data and a CompositeDisposable
 * that disposes its subscriptions together. The setter side controls visibility, the enter and
 * exit animations, the description, the no-damage, secret, time and count texts, the item and
 * landmark icons, the result icon, and the close line.
 */
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="MissionNode"/> で使用するプロパティを所有するインターフェース
    /// </summary>
    public interface IMissionNode
    {
        /// <summary>
        /// ミッションデータ
        /// </summary>
        MissionData MissionData { get; }

        /// <summary>
        /// IDisposableを一括でdisposeするクラス
        /// </summary>
        CompositeDisposable Disposables { get; }
    }

    /// <summary>
    /// <see cref="IMissionNode"/> で使用するセッターメソッドを所有するインターフェース
    /// </summary>
    public interface IMissionNodeSetter : IMissionNode
    {
        /// <summary>
        /// 表示/非表示を切り替える
        /// デフォルトはミッション挑戦前状態にしたいので、
        /// asyncを使用せず動的に生成した直後に実行できるようにしておく
        /// エントリー用のUIViewを作成するのは命になるので
        /// エントリーはユニークのままにしている
        /// </summary>
        void SetActive(bool isActive);
        /// <summary>
        /// isPlayEffect chooses whether the entry animation also plays its effect.
        /// </summary>
        void PlayEnterAnimation(bool isPlayEffect);
        void PlayExitAnimation(System.Action onComplete);
        void SetDescription();
        void SetActiveNoDamageMissionText(bool isActive);
        void SetActiveSecretMissionText(bool isActive);
        /// <summary>
        /// Takes the elapsed time and the limit time as separate values.
        /// </summary>
        void SetTimeCountText(float elapsedTime, float limitTime);
        void SetCountText(string text);
        void SetActiveItemIcon(bool isActive);
        void SetActiveLandmarkIcon(bool isActive);
        void SetItemIconSprite(UnityEngine.Sprite sprite);
        /// <summary>
        /// Together with the next two methods, this switches the icon to the default, succeeded or
        /// failed state.
        /// </summary>
        void ChangeDefaultIcon();
        void ChangeSucceedIcon();
        void ChangeFailedIcon();
        void SetEnableCloseLine(bool isEnabled);
    }
}
