
namespace Gardador.SBW
{
    /// <summary>
    /// 足ドリルで派生する効果を受けるために必要となるインターフェース
    /// </summary>
    public interface IDrillKickApplicable
    {
        /// <summary>
        /// ドリルキックで受けるダメージ処理
        /// </summary>
        void ApplyDrillKick();

        /// <summary>
        /// ドリルキックでダメージを受けた際に貫通してさらに続けていい場合はtrue、
        /// ドリルキックを解除しないといけない場合などは、false
        /// </summary>
        bool CanPenetrate { get; }
    }
}
