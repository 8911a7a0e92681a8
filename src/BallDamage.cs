/*
 * Defines the concrete damage kinds for a snow ball detecting something, a snow ball breaking,
 * touching a snow ball before it explodes, the drill kick shock wave, and an ice bullet hit. Each
 * constructor forwards to its base class and then sets a fixed DamageSource. The explosion, shock
 * wave and bullet kinds also fix their target layers instead of taking them from the caller.
 */
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// 雪玉が敵やオブジェクトを検知したときの攻撃
    /// </summary>
    public class BallDetectDamage : AddForceDamage
    {
        /// <summary>
        /// ダメージを受け取った雪玉
        /// </summary>
        public SnowBall Ball { get; private set; }

        /// <summary>
        /// Keeps a reference to the snow ball, so a handler can reach the ball as well as the
        /// amount and force.
        /// </summary>
        public BallDetectDamage(SnowBall ball, float amount, Vector3 force, DamageLayer layer)
            : base(amount, force, layer)
        {
            this.Ball = ball;
            this.SetDamageSource(DamageSource.SnowBall);
        }
    }

    /// <summary>
    /// 雪玉が壊れたときの攻撃
    /// </summary>
    public class BallBreakDamage : AddForceDamage
    {
        public BallBreakDamage(float amount, Vector3 force, DamageLayer layer)
            : base(amount, force, layer)
        {
            this.SetDamageSource(DamageSource.SnowBall);
        }
    }

    /// <summary>
    /// 爆発前の雪玉と接触時の攻撃
    /// </summary>
    public class BallExplosionDamage : ExplosionForceDamage
    {
        /// <summary>
        /// The layer flags are OR-ed, so one damage can hit obstacles, players and enemies at once.
        /// </summary>
        public BallExplosionDamage(float amount, ExplosionForce force) 
            : base(amount, force, DamageLayer.Obstacle | DamageLayer.Player | DamageLayer.Enemy)
        {
            this.SetDamageSource(DamageSource.SnowBall);
        }
    }

    /// <summary>
    /// ドリルキック時の衝撃波攻撃
    /// </summary>
    public class DrillKickShockWaveDamage : ExplosionForceDamage
    {
        public DrillKickShockWaveDamage(float amount, ExplosionForce force)
            : base(amount, force, DamageLayer.Enemy)
        {
            this.SetDamageSource(DamageSource.Player);
        }
    }

    /// <summary>
    /// アイスマグナム弾との接触時の攻撃
    /// </summary>
    public class IceBulletDamage : Damage
    {
        public Vector3 Position { get; private set; }

        /// <summary>
        /// Amount is zero and no force is carried; the only payload is the hit position, and only
        /// enemies are targeted.
        /// </summary>
        public IceBulletDamage(Vector3 position) :base(0f, DamageLayer.Enemy)
        {
            this.Position = position;
            this.SetDamageSource(DamageSource.Player);
        }
    }
}
