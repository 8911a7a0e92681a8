namespace Gardador.SBW
{
    /// <summary>
    /// 冰弾の見た目
    /// </summary>
    public enum IceBulletShape
    {
        /// <summary>
        /// The two looks are normal and power.
        /// </summary>
        Default, // 通常の弾
        Power, // パワー弾
    }
}
