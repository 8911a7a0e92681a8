using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// Data for the item unlock screen: what to show, whose input drives it, and the event when it
    /// closes.
    /// </summary>
    public interface IItemUnlockModel
    {
        /// <summary>
        /// 画面遷移に使用している PageContainer に登録する key
        /// </summary>
        string MainPageContainerKey { get; }

        /// <summary>
        /// Unlocked items to present on the screen.
        /// </summary>
        UnlockItemContents[] Contents { get; }

        /// <summary>
        /// InputSystemPlayerInput
        /// </summary>
        PlayerInput Input { get; }

        /// <summary>
        /// Fires once the unlock screen has been dismissed.
        /// </summary>
        IObservable<Unit> OnFinished { get; }

        /// <summary>
        /// アイテムの画像を取得する
        /// </summary>
        Sprite GetSprite(ItemID itemID);
    }
}
