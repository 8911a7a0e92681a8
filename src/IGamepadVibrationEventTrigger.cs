/*
 * Adds Vibration, the producer side of the OnVibration stream.
 */
namespace Gardador.SBW
{
    public interface IGamepadVibrationEventTrigger : IGamepadVibrationEvent
    {
        /// <summary>
        /// ゲームパッド振動
        /// </summary>
        void Vibration(GamepadVibrationEventParam param);
    }
}
