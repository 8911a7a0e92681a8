/*
 * Holds a float hit-point value as a reactive property that observers can watch. Every write goes
 * through SetHp, which clamps it to 0..HpMax, and Dispose releases the property.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class FloatHealth : System.IDisposable
    {
        public float HpMax { get; private set; }

        readonly ReactiveProperty<float> hp = new ReactiveProperty<float>(0);

        public IReadOnlyReactiveProperty<float> Hp => hp;

        /// <summary>
        /// HpMax starts at 0, so SetHpMax must be called before SetHp, or every value clamps to 0.
        /// </summary>
        public void SetHp(float value)
        {
            hp.Value = Mathf.Clamp(value, 0f, HpMax);
        }

        public void SetHpMax(float value)
        {
            HpMax = value;
        }

        public void Add(float value)
        {
            SetHp(hp.Value + value);
        }

        public void Sub(float value)
        {
            SetHp(hp.Value - value);
        }

        public void Dispose()
        {
            hp.Dispose();
        }
    }
}
