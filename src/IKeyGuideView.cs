using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// キーガイドビュー
    /// </summary>
    public interface IKeyGuideView
    {
        /// <summary>
        /// 目標にキーガイドを表示する
        /// </summary>
        void Show(Transform target, string entryKey, PlayerInput playerInput);

        /// <summary>
        /// 目標を隠す
        /// </summary>
        void Hide(Transform target);
    }
}
