namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="Hologram"/>の状態を保持するクラス
    /// </summary>
    public class HologramCondition : GimmickCondition
    {
        /// <summary>
        /// 有効か
        /// </summary>
        public bool IsActive { get; private set; }


        /// <summary>
        /// Saved from whether the model is active in the hierarchy.
        /// </summary>
        public void SetIsActive(bool isActive)
        {
            IsActive = isActive;
        }
    }
}
