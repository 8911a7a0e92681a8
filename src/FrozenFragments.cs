/*
 * Shows frozen fragments on a set of bones. A fill amount from 0 to 1 is mapped through a curve to
 * a count; fragments up to that count are shown and the rest hidden. Each fragment is created from
 * a randomly chosen prefab the first time it is needed, parented to its bone and scaled, and is
 * then reused. Awake has to run before Hide or SetFillAmount, because it creates the fragment
 * slots.
 */
using System;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 凍結の破片を制御する
    /// </summary>
    public class FrozenFragments : MonoBehaviour
    {
        #region Field
        /// <summary>
        /// 可視化する凍結破片にアタッチするもの
        /// 取得順が始終同一順になるように配列を使用
        /// </summary>
        [SerializeField]
        private Attachment[] attachments;

        /// <summary>
        /// 可視化したい凍結破片のプレハブ
        /// 上記のAttachmentsの長さ分、内部で動的生成
        /// </summary>
        [SerializeField]
        private GameObject[] prefab;

        /// <summary>
        /// 視覚的な値を可視化する為のカーブ
        /// </summary>
        [SerializeField]
        private AnimationCurve evaluationCurve;
        
        /// <summary>
        /// 内部で動的生成された破片プレハブのインスタンス
        /// </summary>
        private GameObject[] fragments;
        #endregion

        #region Public
        /// <summary>
        /// 可視化した破片を非表示にする
        /// </summary>
        public void Hide()
        {
            foreach(var fragment in fragments)
            {
                // Slots that were never filled are still null and are skipped.
                if (fragment == null)
                    continue;

                fragment.SetActive(false);
            }
        }

        /// <summary>
        /// 凍結の充足量を設定し、可視化する
        /// </summary>
        /// <param name="amount">可視化量</param>
        public void SetFillAmount(float amount)
        {
            float value = Mathf.Clamp(amount, 0f, 1f);
            float result = evaluationCurve.Evaluate(value);
            // Rounding up shows a fragment as soon as the curve is above zero: with 8 attachments
            // and a curve value of 0.3, 2.4 rounds to 3, so fragments 0 to 2 are shown.
            int index = Mathf.CeilToInt(attachments.Length * result);

            for (int i = 0; i < fragments.Length; i++)
            {
                bool fill = i < index;

                // Slots past the count that were never created stay empty, so a fragment is only
                // built when first shown.
                if (!fill && fragments[i] == null)
                    continue;

                if(fragments[i] == null)
                {
                    var bone = attachments[i].Bone;
                    float scale = attachments[i].Scale;
                    var fragment = Instantiate(prefab.GetRandom(), bone);
                    fragments[i] = fragment;
                    // The attachment's scale is applied evenly on all three axes.
                    fragment.transform.localScale = Vector3.one * scale;
                }

                fragments[i].SetActive(fill);
            }
        }
        #endregion

        #region MonoBehavior
        /// <summary>
        /// 起動時
        /// </summary>
        private void Awake()
        {
            // One slot per attachment keeps attachments, slots and indexes aligned.
            fragments = new GameObject[attachments.Length];
        }
        #endregion

        /// <summary>
        /// 表示したい破片のアタッチ先
        /// </summary>
        [Serializable]
        public class Attachment
        {
            #region Property
            /// <summary>
            /// 骨
            /// </summary>
            public Transform Bone => bone;
            /// <summary>
            /// 骨スケール
            /// </summary>
            public float Scale => scale;
            #endregion

            #region SerializeField
            /// <summary>
            /// アタッチ先
            /// </summary>
            [SerializeField]
            private Transform bone;

            /// <summary>
            /// アタッチ先骨スケール
            /// </summary>
            [SerializeField]
            private float scale = 1f;
            #endregion
        }
    }
}
