/*
 * Per-area record holding only whether the HiddenTreasure with the same unique ID was discovered;
 * Save writes it and Load reads it.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// <see cref="HiddenTreasure"/>の状態を保持するクラス
    /// </summary>
    public class HiddenTreasureCondition : GimmickCondition
    {
        /// <summary>
        /// 発見されているか
        /// </summary>
        public bool IsDiscovered { get; private set; }


        public void SetIsDiscovered(bool isDiscovered)
        {
            IsDiscovered = isDiscovered;
        }
    }
}
