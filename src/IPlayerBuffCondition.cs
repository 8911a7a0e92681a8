using System;

namespace Gardador.SBW
{
    /// <summary>
    /// Read side of player buffs with add and remove streams.
    /// </summary>
    public interface IPlayerBuffCondition
    {
        /// <summary> 保持フラグ取得 </summary>
        bool HasFlag(PlayerBuff buff);
        
        /// <summary> 通知ストリーム: Add時 </summary>
        IObservable<PlayerBuff> OnAdded { get; }
        
        /// <summary> 通知ストリーム: Remove時  </summary>
        IObservable<PlayerBuff> OnRemoved { get; }
    }

    /// <summary>
    /// Each call raises the matching OnAdded or OnRemoved stream.
    /// </summary>
    public interface IPlayerBuffConditionSetter : IPlayerBuffCondition
    {
        /// <summary> 追加 </summary>
        void Add(PlayerBuff buff);
        
        /// <summary> 削除 </summary>
        void Remove(PlayerBuff buff);
    }
}
