/*
 * Damage kinds dealt by stage gimmicks: damage floors, the Achichi statue, magma blocks and
 * lightning. Each constructor sets the source to Gimmick, and they differ only in their default
 * target layers. Floors hit all layers, the statue and lightning hit players and snow balls, and
 * magma hits players only. Callers may pass other layers.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// ダメージ床のダメージ
    /// </summary>
    public class DamageFloorDamage : Damage
    {
        public DamageFloorDamage(float amount, DamageLayer layer = DamageLayer.All) : base(amount, layer) { this.SetDamageSource(DamageSource.Gimmick); }
    }

    /// <summary>
    /// アチチ神のダメージ
    /// </summary>
    public class AchichiStatueDamage : Damage
    {
        public AchichiStatueDamage(float amount, DamageLayer layer = DamageLayer.Player | DamageLayer.SnowBall) : base(amount, layer) { this.SetDamageSource(DamageSource.Gimmick); }
    }

    /// <summary>
    /// マグマブロックのダメージ
    /// </summary>
    public class MagmaBlockDamage : Damage
    {
        public MagmaBlockDamage(float amount, DamageLayer layer = DamageLayer.Player) : base(amount, layer) { this.SetDamageSource(DamageSource.Gimmick); }
    }

    /// <summary>
    /// 雷発生オブジェクトのダメージ
    /// </summary>
    public class LightningStrikeDamage : Damage
    {
        public LightningStrikeDamage(float amount, DamageLayer layer = DamageLayer.Player | DamageLayer.SnowBall) : base(amount, layer) { this.SetDamageSource(DamageSource.Gimmick); }
    }
}
