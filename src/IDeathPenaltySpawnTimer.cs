/*
 * Exposes a death penalty countdown as a reactive remaining time, with a finished stream and an
 * ignore flag, and lets callers set or rewind the time.
 */
using System;
using UniRx;

namespace Gardador.SBW
{
    public interface IDeathPenaltySpawnTimer
    {
        IReadOnlyReactiveProperty<float> RemainTime { get; }
        IObservable<Unit> OnFinished { get; }
        bool IsIgnore { get; }

        void SetRemainingTime(float value);

        void Rewind(float seconds);
    }
}
