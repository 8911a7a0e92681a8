/*
 * Shows a scrolling equipment description and keeps it pinned to a target transform. Visibility is
 * switched through the CanvasGroup alpha, leaving the object active so the follow subscription
 * keeps running while hidden.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

namespace Gardador.SBW {

    /// <summary>
    /// 装備の説明パネル
    /// </summary>
    public class EquipmentNamePanel : MonoBehaviour, IEquipmentNamePanel {
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        [SerializeField]
        private CanvasGroup canvasGroup;
        [SerializeField]
        private ScrollText scrollText;

        public void Show() {
            canvasGroup.alpha = 1.0f;
        }

        public void Hide() {
            canvasGroup.alpha = 0.0f;
        }

        /// <summary>
        /// 位置設定（毎フレームアップデートで位置調整）
        /// </summary>
        /// <param name="point">座標</param>
        /// <param name="duration">イージング</param>
        public void SetPosition(Transform point, float duration) {
            
            int index = transform.GetSiblingIndex();
            Transform parent = transform.parent;
            // Clearing first drops any earlier follow subscription, so only the latest target is
            // tracked.
            disposable.Clear();
            transform.SetParent(point);

            this.LateUpdateAsObservable()
            .TakeUntilDestroy(this)
            .Subscribe(_ => {
                // Once the target is destroyed the subscription removes itself instead of reading
                // a destroyed transform.
                if (point == null) {
                    disposable?.Clear();
                    return;
                }

                // Copying the world position in LateUpdate runs after the target's own Update
                // movement in the same frame.
                transform.position = point.position;
            }).AddTo(disposable);

            transform.SetParent(parent);
            transform.SetSiblingIndex(index);
            transform.SetSiblingIndex(index);
        }

        public void SetEntry(string entryKey, System.Collections.Generic.Dictionary<string, object> localVariables = null) {
            // Content is always set under "EquipText", and scrolling restarts on every new entry.
            scrollText.SetContent("EquipText", entryKey, localVariables);
            scrollText.Play();
        }

        private void OnDestroy() {
            disposable.Clear();
        }
    }
}
