using UnityEngine;
using UnityEngine.UI;


namespace Gardador.SBW
{
    /// <summary>
    /// スクロールビューのセッティング情報
    /// </summary>
    public interface IScrollViewSettingData
    {
        /// <summary> 移動にかける時間 </summary>
        float Duration { get; }
    }
}
