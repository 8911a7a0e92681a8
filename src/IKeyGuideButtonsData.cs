using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// キーガイドボタンのデータ
    /// </summary>
    public interface IKeyGuideButtonsData
    {
        /// <summary>
        /// アイコンスプライト取得
        /// </summary>
        Sprite FindIconSprite(KeyGuideControllerType controllerType, KeyGuideButtonType buttonType);
    }
}
