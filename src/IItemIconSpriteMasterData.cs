/*
 * Gets item icon sprites by field item ID, either synchronously for use in the editor or
 * asynchronously through UniTask while the game runs.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IItemIconSpriteMasterData
    {
        /// <summary>
        /// アイテムスプライトを取得する（エディタ上では参照）
        /// エディタで使用する際の同期ローディング
        /// </summary>
        Sprite GetIconSprite(ItemID fieldItemID);

        /// <summary>
        /// ゲーム中でのアイテムスプライトのローディングで使う
        /// </summary>
        UniTask<Sprite> GetIconSpriteAsync(ItemID fieldItemID);
    }
}
