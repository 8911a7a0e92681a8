/*
 * Toggles a set of preview objects so only those tagged with the selected item's cover type are
 * visible. It also refreshes the world lock text with the item's format arguments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    public class CollectionPreviewImageUpdater : MonoBehaviour
    {
        [SerializeField]
        private PreviewImage[] previewImages = default;
        [SerializeField]
        private LocalizeString worldLockText = default;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // Hides every preview; none is shown until OnUpdate runs.
            foreach (var c in previewImages)
            {
                c.Preview.SetActive(false);
            }
        }

        /// <summary>
        /// プレビュー画像を更新する
        /// </summary>
        /// <param name="coverType">プレビューの種類</param>
        public void OnUpdate(CollectionListItem.CoverType coverType)
        {
            foreach (var c in previewImages)
            {
                // Every preview whose cover type matches is shown, so several can be active at
                // once, and a type with no entry hides them all.
                c.Preview.SetActive(c.CoverType == coverType);
            }
        }

        /// <summary>
        /// ワールド＆ロックテキストを更新する
        /// </summary>
        /// <param name="arguments"></param>
        public void UpdateWorldLockText(IList<object> arguments)
        {
            // Arguments are set first so RefreshString rebuilds the text with them.
            worldLockText.SetArguments(arguments);
            worldLockText.RefreshString();
        }

        /// <summary>
        /// プレビュー画像
        /// </summary>
        [Serializable]
        public class PreviewImage
        {
            [SerializeField]
            private CollectionListItem.CoverType coverType = default;
            [SerializeField]
            private GameObject preview = default;
            
            public CollectionListItem.CoverType CoverType => coverType;
            public GameObject Preview => preview;
        }
    }
}
