using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// ロード画面データを持つインターフェース
    /// </summary>
    public interface ILoadingScreenData
    {
        /// <summary>
        /// ワールドに対応したアイコンスプライトを取得する
        /// </summary>
        Sprite GetIconSprite(int world);
    }
}
