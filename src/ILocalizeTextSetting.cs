using UnityEngine;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    /// <summary>
    /// 地域依存テキストの設定値を持つインターフェース
    /// </summary>
    public interface ILocalizeTextSetting
    {
        /// <summary>
        /// 地域
        /// </summary>
        Locale Locale { get; }

        /// <summary>
        /// フォントマテリアル
        /// </summary>
        Material FontMaterial { get; }

        /// <summary>
        /// フォント最小サイズ
        /// </summary>
        float FontMinSize { get; }

        /// <summary>
        /// フォント最大サイズ
        /// </summary>
        float FontMaxSize { get; }

        /// <summary>
        /// 行間の設定
        /// </summary>
        float LineSpacing { get; }

        /// <summary>
        /// 文字間の設定
        /// </summary>
        float CharacterSpacing { get; }
    }
}
