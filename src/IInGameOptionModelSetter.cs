using UnityEngine.InputSystem;
namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="IInGameOptionModel"/>で使用するセッターメソッドを所有するインターフェース
    /// </summary>
    public interface IInGameOptionModelSetter : IInGameOptionModel
    {
        /// <summary>
        /// メニューを表示する
        /// </summary>
        void OpenMenu();

        /// <summary>
        /// メニューを非表示にする
        /// </summary>
        void CloseMenu();

        /// <summary>
        /// オプションメニュー押下時の処理
        /// </summary>
        void PushEnterOptionMenu();

        /// <summary>
        /// Binds the menu to the given player's input, so that player operates the option menu.
        /// </summary>
        void SetPlayerInput(PlayerInput playerInput);
    }
}
