/*
 * Read side of gamepad vibration: OnVibration gives subscribers the parameters of each vibration.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IGamepadVibrationEvent
    {
        /// <summary>
        /// ゲームパッド振動発生時に発行するイベント
        /// </summary>
        IObservable<GamepadVibrationEventParam> OnVibration { get; }
    }
}
