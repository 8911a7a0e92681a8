/*
 * Contract for a player that reacts to entering and leaving a hidden Tom area, and that exposes
 * its PlayerInput and whether it is the leader.
 */
using UnityEngine.InputSystem;

namespace Gardador.SBW
{
    public interface IHiddenTomInteractable
    {
        #region プレイヤ情報
        public PlayerInput PlayerInput { get; }

        public bool IsPlayerLeader { get; }
        #endregion

        /// <summary>
        /// 隠しトム エリア進入時の処理
        /// </summary>
        public void OnEnterHiddenTom(HiddenTom tom);

        /// <summary>
        /// 隠しトム エリア退出時の処理
        /// </summary>
        public void OnExitHiddenTom();
    }
}
