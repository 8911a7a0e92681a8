/*
 * Base damage message: an amount, the layers it may hit, and a source and owner that start as None
 * and default. Subclasses set the source in their constructors, owners are attached afterwards
 * through SetDamageOwner, and receivers compare Targets against their own layer.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class Damage
    {
        /// <summary>
        /// 攻撃者の情報
        /// </summary>
        public IDamageOwner Owner { get; private set; } = default;

        /// <summary>
        /// ダメージ発生源
        /// </summary>
        public DamageSource Source { get; private set; } = DamageSource.None;

        /// <summary>
        /// ダメージ量
        /// </summary>
        public float Amount { get; private set; } = 0f;

        /// <summary>
        /// ダメージを与える対象
        /// </summary>
        public DamageLayer Targets { get; private set; } = DamageLayer.All;

        /// <summary>
        /// One shared instance with zero amount and DamageLayer.None as targets; the setters are
        /// public, so changing it affects every user.
        /// </summary>
        public static readonly Damage Empty = new Damage(0f, DamageLayer.None);

        public static readonly float MaxDamageAmount = 9999f;


        /// <summary>
        /// Targets defaults to All when no layer is given.
        /// </summary>
        public Damage(float amount, DamageLayer layer = DamageLayer.All)
        {
            this.Amount = amount;
            this.Targets = layer;
        }

        public void SetDamageSource(DamageSource source)
        {
            this.Source = source;
        }

        public void SetDamageOwner(IDamageOwner owner)
        {
            this.Owner = owner;
        }
    }
}
