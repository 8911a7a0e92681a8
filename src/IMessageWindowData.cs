using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// メッセージウィンドウデータ
    /// </summary>
    public interface IMessageWindowData
    {
        /// <summary>
        /// 該当するアイコンのスプライト
        /// </summary>
        Sprite FindIconSprite(string id);
    }
}
