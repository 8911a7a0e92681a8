/*
 * Exposes the detected player together with a Within test that returns a bool.
 */
namespace Gardador.SBW
{
    /// <summary>
    /// プレイヤーを検知した際にprobeにプレイヤーを参照するためのインターフェイス
    /// </summary>
    public interface IDetectedPlayer
    {
        IPlayer DetectedPlayer { get; }
        bool Within();
    }
}
