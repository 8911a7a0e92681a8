using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// Objects that a snowball can wrap.
    /// </summary>
    public interface IWrapable
    {
        /// <summary>
        /// Returns false when the object is not wrapped.
        /// </summary>
        bool TryWrap();
        /// <summary>
        /// @caution 必ず KillIcewall を呼ぶこと!
        /// </summary>
        void OnBreak(Damage damage);
        /// <summary>
        /// The object that gets wrapped.
        /// </summary>
        GameObject WrapObj { get; }
        /// <summary>
        /// Transform that the wrapper is placed under.
        /// </summary>
        Transform WrapParent { get; }
        /// <summary>
        /// 通知処理
        /// </summary>
        void OnAddedWrapper(SnowBallWrapper snowBallWrapper);
        /// <summary>
        /// Tells whether breaking this object adds to the combo.
        /// </summary>
        bool IsAddComboOnBreak { get; }
    }
}
