/*
 * Holds an integer hit-point value as a reactive property, clamped to 0..HpMax on every write,
 * with Add and Sub going through SetHp.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class IntHealth
    {
        public int HpMax { get; private set; }

        readonly ReactiveProperty<int> hp = new ReactiveProperty<int>(0);

        public IReadOnlyReactiveProperty<int> Hp => hp;

        /// <summary>
        /// Example: with HpMax 3 and hp 2, Add(5) clamps to 3, and Sub(10) from 3 clamps to 0.
        /// </summary>
        public void SetHp(int value)
        {
            hp.Value = Mathf.Clamp(value, 0, HpMax);
        }

        public void SetHpMax(int value)
        {
            HpMax = value;
        }

        public void Add(int value)
        {
            SetHp(hp.Value + value);
        }

        public void Sub(int value)
        {
            SetHp(hp.Value - value);
        }
    }
}
