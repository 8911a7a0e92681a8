/*
 * Contract for pop-up text whose Transform values are set by UpdatePosition.
 */
namespace Gardador.SBW
{
    public interface IIngamePopUpTextMovement
    {
        /// <summary>
        /// Transformの値をセットする
        /// </summary>
        void UpdatePosition();
    }
}
