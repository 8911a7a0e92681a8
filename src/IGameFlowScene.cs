using UnityEngine.SceneManagement;

namespace Gardador.SBW
{
    /// <summary>
    /// ゲーム遷移で使用するシーンのインターフェース
    /// </summary>
    public interface IGameFlowScene
    {
        /// <summary>
        /// シーンが有効かどうか
        /// </summary>
        bool IsActiveScene { get; }

        /// <summary>
        /// シーンがロードされた際の処理
        /// </summary>
        void OnLoaded(Scene scene);

        /// <summary>
        /// シーンが遷移された際の処理
        /// </summary>
        void OnTransitioned();
    }
}
