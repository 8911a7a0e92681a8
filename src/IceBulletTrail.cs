namespace Gardador.SBW
{
    /// <summary>
    /// 冰弾の残像の大きさ
    /// </summary>
    public enum IceBulletTrail
    {
        /// <summary>
        /// Trail01 to Trail04 are trail sizes; Curse is the curse bullet look.
        /// </summary>
        None = 0, // 残像なし
        Trail01 = 1,
        Trail02 = 2,
        Trail03 = 3,
        Trail04 = 4,
        Curse = 5, // 呪い弾
    }
}
