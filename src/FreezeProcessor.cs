/*
 * Tracks a freeze amount clamped between 0 and SnowBallCondition.HpMax. Every frame it melts by a
 * fraction of HpMax per second until it reaches the maximum, at which point it counts as frozen
 * and stops melting. Changes are shown through a FrozenFragments child, which is looked up on the
 * first addition.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// 凍結値を制御する
    /// </summary>
    public class FreezeProcessor : MonoBehaviour
    {
        #region Inject
        /// <summary>
        /// 雪玉の体力計算時の各設定
        /// </summary>
        [Inject]
        ISnowBallParameters snowBallParameters;
        #endregion

        #region SerializeField
        /// <summary>
        /// 凍結可能かどうか
        /// </summary>
        [SerializeField] 
        public bool Freezable = true;
        #endregion

        #region Field
        /// <summary>
        /// 凍結値
        /// </summary>
        private readonly ReactiveProperty<float> freezeAmount = new ReactiveProperty<float>(0f);

        /// <summary>
        /// 表示を管理する破片
        /// </summary>
        private FrozenFragments fragments;
        #endregion

        #region Getter
        /// <summary>
        /// 値が既定値に達しているかどうか
        /// </summary>
        public bool IsFrozen => SnowBallCondition.HpMax <= freezeAmount.Value;
        #endregion

        #region Public

        /// <summary>
        /// 凍結値を指定する
        /// </summary>
        /// <param name="value">量</param>
        public void SetFreezeAmount(float value)
        {
            // Because of the clamp, IsFrozen turns true exactly when the amount reaches HpMax.
            freezeAmount.Value = Mathf.Clamp(value, 0, SnowBallCondition.HpMax);
        }

        /// <summary>
        /// 凍結値を足し合わせる
        /// </summary>
        /// <param name="value">足す量</param>
        public void AddFreezeAmount(float value)
        {
            // With Freezable off, additions are dropped, though melting and direct sets still
            // apply.
            if (!Freezable)
            {
                return;
            }

            // The child lookup happens here rather than in Start, so nothing is shown until
            // freezing first builds up; it is retried on later additions while no fragments are
            // found.
            if (fragments == null)
                fragments = GetComponentInChildren<FrozenFragments>();

            SetFreezeAmount(freezeAmount.Value + value);
        }
        #endregion

        #region Private / MonoBehavior
        /// <summary>
        /// 生成直後
        /// </summary>
        private void Start()
        {
            // 値が変化したら通知
            freezeAmount
                .DistinctUntilChanged()
                .TakeUntilDestroy(this) // 消滅後は無視
                .Where(_ => fragments != null)
                .Subscribe(value =>
                {
                    // Fragments are hidden both at zero and once fully frozen; in between, the raw
                    // amount is passed on, and SetFillAmount clamps it to 0–1.
                    if(freezeAmount.Value <= 0f || IsFrozen)
                    {
                        fragments.Hide();
                    }
                    else
                    {
                        fragments.SetFillAmount(value);
                    }
                });
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            // 値が最大値に到達している場合は無視
            if (IsFrozen)
                return;

            // 減少率
            float meltingRatePerSeconds = snowBallParameters.MeltingRatePerSeconds;

            // このフレームで減少させる凍結値
            float value = SnowBallCondition.HpMax * meltingRatePerSeconds * Time.deltaTime;

            // 凍結値更新
            SetFreezeAmount(freezeAmount.Value - value);
        }
        #endregion

    }
}
