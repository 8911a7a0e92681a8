/*
 * Supplies result face icon sprites from a list of Addressable sprite references indexed by
 * position, plus a separate icon used whenever the character is Winda. Every sprite is loaded
 * through this asset's single AddressableAssetLoader, and Dispose calls Clear on that same loader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "PlayerFaceIconSpriteData", menuName = "Gardador/SBW/PlayerFaceIconSpriteData")]
    public class PlayerFaceIconSpriteData : ScriptableObject, IDisposable
    {
        [SerializeField] private List<AssetReferenceSprite> faceIcons;
        [SerializeField] private AssetReferenceSprite windaIcon;
        private readonly AddressableAssetLoader assetLoader = new ();
        
        /// <summary>
        /// リザルトの顔アイコンを取得する
        /// </summary>
        /// <param name="index">リスト内のインデックス</param>
        /// <param name="playerCharacter">プレイヤーキャラ</param>
        /// <returns>リザルトの顔アイコン</returns>
        public Sprite GetFaceIconSprite(int index, PlayerCharacterType playerCharacter)
        {
            // For Winda the index is never read, so any value works; for every other character,
            // index must be a valid position in faceIcons.
            AssetReferenceSprite assetReferenceSprite = playerCharacter == PlayerCharacterType.Winda
                ? windaIcon
                : faceIcons[index];

            return assetLoader.Load(assetReferenceSprite);
        }
        
        public void Dispose()
        {
            assetLoader.Clear();
        }
    }
}
