/*
 * Drives the decide-key guide for a collection list item. UpdateActive shows the guide only for
 * uncovered items and hides it for WorldLock, BoxGoldLock and Purchasable covers. The UpdateText
 * methods choose a localization entry key and pass it to the KeyGuide. Every text update goes
 * through ConvertEntryKeyByCoverType, so an uncovered item shows its category's action, a
 * purchasable one shows the unlock key, and any other cover gets an empty key.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class CollectionListDecideKeyGuide : MonoBehaviour
    {
        [SerializeField]
        private KeyGuide keyGuide = null;

        /// <summary>
        /// Entry keys passed to KeyGuide.UpdateText; the treasure and picture guides share the
        /// expand key.
        /// </summary>
        private static readonly string CollectionUnlockEntryKey = "Collection_Unlock";
        private static readonly string CollectionStopEntryKey = "Collection_Stop";
        private static readonly string CollectionPlayEntryKey = "Collection_Play";
        private static readonly string CollectionExpandEntryKey = "NavFrame_Expand";

        /// <summary>
        /// アクティブを更新する
        /// </summary>
        public void UpdateActive(CollectionListItem.CoverType type)
        {
            switch (type)
            {
                case CollectionListItem.CoverType.None:
                    gameObject.SetActive(true);
                    break;
                case CollectionListItem.CoverType.WorldLock:
                case CollectionListItem.CoverType.BoxGoldLock:
                case CollectionListItem.CoverType.Purchasable:
                    gameObject.SetActive(false);
                    break;
                // An unlisted cover type only logs a warning and leaves the active state
                // unchanged.
                default:
                    Debug.LogWarning($"not found CoverType={type}");
                    break;
            }
        }

        /// <summary>
        /// 「お宝を見る」キー押下ガイドのテキストを更新する
        /// </summary>
        /// <param name="type"></param>
        public void UpdateTextTreasure(CollectionListItem.CoverType type)
        {
            keyGuide.UpdateText(ConvertEntryKeyByCoverType(CollectionExpandEntryKey, type));
        }

        /// <summary>
        /// 「音声再生」もしくは「停止」キー押下ガイドのテキストを更新する
        /// </summary>
        /// <param name="type"></param>
        public void UpdateTextSound(CollectionListItem.CoverType type, bool isPlayingSound)
        {
            // A playing sound swaps the guide to the stop key, so callers pass the current
            // playback state each time it changes.
            string entryKey = isPlayingSound ? CollectionStopEntryKey : CollectionPlayEntryKey;
            keyGuide.UpdateText(ConvertEntryKeyByCoverType(entryKey, type));
        }

        /// <summary>
        /// 「動画再生」キー押下ガイドのテキストを更新する
        /// </summary>
        /// <param name="type"></param>
        public void UpdateTextMovie(CollectionListItem.CoverType type)
        {
            keyGuide.UpdateText(ConvertEntryKeyByCoverType(CollectionPlayEntryKey, type));
        }

        /// <summary>
        /// 「絵を見る」キー押下ガイドのテキストを更新する
        /// </summary>
        /// <param name="type"></param>
        public void UpdateTextPicture(CollectionListItem.CoverType type)
        {
            keyGuide.UpdateText(ConvertEntryKeyByCoverType(CollectionExpandEntryKey, type));
        }

        /// <summary>
        /// Noneの場合は指定したキーを、それ以外の場合はキー無しに変更する
        /// </summary>
        /// <param name="noneEntryKey"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private string ConvertEntryKeyByCoverType(string noneEntryKey, CollectionListItem.CoverType type)
        {
            // Example: UpdateTextSound(Purchasable, true) yields the unlock key, not the stop key,
            // because the cover type overrides the requested key; WorldLock yields string.Empty.
            return type switch
            {
                // None: 指定したキー
                CollectionListItem.CoverType.None => noneEntryKey,
                // Purchasable: 解除
                CollectionListItem.CoverType.Purchasable => CollectionUnlockEntryKey,
                // 該当キー無し
                _ => string.Empty
            };
        }
    }
}
