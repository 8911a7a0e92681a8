/*
 * Relays vibration requests from an injected event stream to gamepads. GamepadVibrationEvent
 * pushes each GamepadVibrationEventParam into a subject. The GamepadVibration component subscribes
 * in Start and stays subscribed until it is destroyed; for each request it sets the pad's motor
 * speeds and schedules a timer that turns them off after the given seconds. Timers are kept per
 * device id, so a new request on the same pad cancels the pending stop of the previous one.
 */
using System;
using System.Collections.Generic;
using Kogane;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public class GamepadVibration : MonoBehaviour
    {
        [Inject]
        IGamepadVibrationEvent gamepadVibrationEvent;

        /// <summary>
        /// Maps a gamepad's device id to the disposables of that pad's pending stop timer.
        /// </summary>
        private readonly Dictionary<int, CompositeDisposable> disposables = new();

        private void Start()
        {
            gamepadVibrationEvent
                .OnVibration
                .TakeUntilDestroy(this)
                .Subscribe(param =>
                {
                    Vibration(param.Pad, param.LowFrequency, param.HighFrequency, param.Seconds);
                });
        }

        /// <summary>
        /// Disposing cancels every pending stop timer still held.
        /// </summary>
        private void OnDestroy()
        {
            foreach (var disposable in disposables.Values)
            {
                disposable.Dispose();
            }
        }

        private void Vibration(UnityEngine.InputSystem.Gamepad gamepad,
            float lowFrequency, float highFrequency, float sec)
        {
            if (gamepad == null)
            {
                return;
            }

            int deviceId = gamepad.deviceId;
            // Clearing cancels the earlier stop timer, so only the latest duration counts. For
            // example, a 2 s request followed 1 s later by a 0.5 s request stops the motors at 1.5
            // s, not at 2 s.
            if (disposables.ContainsKey(deviceId))
            {
                disposables[deviceId].Clear();
            }
            else
            {
                disposables.Add(deviceId, new CompositeDisposable());
            }

            gamepad.SetMotorSpeeds(lowFrequency, highFrequency);
            // The timer ignores Time.timeScale, so a paused or slowed game does not stretch the
            // vibration.
            Observable.Timer(System.TimeSpan.FromSeconds(sec), Scheduler.MainThreadIgnoreTimeScale)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    gamepad.SetMotorSpeeds(0f, 0f);
                })
                .AddTo(disposables[deviceId]);
        }
    }

    public class GamepadVibrationEventParam
    {
        public UnityEngine.InputSystem.Gamepad Pad { get; private set; }
        public float LowFrequency { get; private set; }
        public float HighFrequency { get; private set; }
        public float Seconds { get; private set; }

        public GamepadVibrationEventParam(UnityEngine.InputSystem.Gamepad pad, float lowFrequency,
            float highFrequency, float seconds)
        {
            this.Pad = pad;
            this.LowFrequency = lowFrequency;
            this.HighFrequency = highFrequency;
            this.Seconds = seconds;
        }
    }

    public class GamepadVibrationEvent : IGamepadVibrationEventTrigger, IGamepadVibrationEvent
    {
        private readonly Subject<GamepadVibrationEventParam> onVibration = new();
        public IObservable<GamepadVibrationEventParam> OnVibration => onVibration;

        /// <summary>
        /// OnNext delivers synchronously to current subscribers only; a request sent before
        /// GamepadVibration.Start has subscribed is not replayed.
        /// </summary>
        public void Vibration(GamepadVibrationEventParam param)
        {
            onVibration.OnNext(param);
        }
    }
}
