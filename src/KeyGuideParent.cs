using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW {

    /// <summary>
    /// キーガイドの親
    /// </summary>
    public class KeyGuideParent : MonoBehaviour {
        /// <summary>
        /// The list keeps registration order for refreshes, while the set makes Add and Remove
        /// ignore duplicates.
        /// </summary>
        private List<KeyGuide> keyGuides = new List<KeyGuide>(128);
        private HashSet<KeyGuide> keyGuideSet = new HashSet<KeyGuide>(128);

        /// <summary>
        /// force key guides to a specific controller type (example: pc / ps / xbox)
        /// </summary>
        [Tooltip("If set all child key guides will use this controller type instead of based on connected devices")]
        public Optional<InputGuideFormatter.ControllerType> keyGuideControllerType;

        /// <summary>
        /// force key guides to a specific device based on the player index (example: player slot 0 is a keyboard and mouse, player slot 1 is an xbox controller)
        /// </summary>
        [Tooltip("If set all child key guides will use the controller type form the player slot")]
        public Optional<int> keyGuideForPlayerSlot;

        /// <summary>
        /// force key guides to a specific device based on the input bindings of a specific <see cref="PlayerInput"/> instance
        /// </summary>
        [System.NonSerialized]
        public PlayerInput keyGuidePlayerInput;

        /// <summary>
        /// Add(追加)
        /// </summary>
        /// <param name="keyGuide"></param>
        public void Add(KeyGuide keyGuide) {
            // Overrides are copied only on first registration; later changes on the parent need
            // RefreshKeyGuides.
            if (keyGuideSet.Add(keyGuide)) {
                keyGuides.Add(keyGuide);
                keyGuide.keyGuideControllerType = keyGuideControllerType;
                keyGuide.keyGuideForPlayerSlot = keyGuideForPlayerSlot;
                keyGuide.keyGuidePlayerInput = keyGuidePlayerInput;
            }
        }

        /// <summary>
        /// Remove(削除)
        /// </summary>
        /// <param name="keyGuide"></param>
        public void Remove(KeyGuide keyGuide) {
            if (keyGuideSet.Remove(keyGuide)) {
                keyGuides.Remove(keyGuide);
            }
        }

        [ContextMenu("Refresh KeyGuides")]
        public void RefreshKeyGuides() {
            // Copies the current overrides to every guide and then redraws it.
            for (var i = 0; i < keyGuides.Count; ++i) {
                var keyGuide = keyGuides[i];
                keyGuide.keyGuideControllerType = keyGuideControllerType;
                keyGuide.keyGuideForPlayerSlot = keyGuideForPlayerSlot;
                keyGuide.keyGuidePlayerInput = keyGuidePlayerInput;

                keyGuide.RefreshString();
            }
        }

        /// <summary>
        /// Includes inactive children, and because Add ignores duplicates it can run more than
        /// once.
        /// </summary>
        [ContextMenu("Find KeyGuides")]
        private void FindKeyGuides() {
            // 子要素含めて全ての対象を取得してリストに格納。
            var buf = GetComponentsInChildren<KeyGuide>(true);
            foreach (var b in buf) {
                Add(b);
            }
        }
    }
}
