/*
 * Streams for the boss gauge: its name key, hp with its max, and visibility.
 */
using System;

namespace Gardador.SBW
{
    public interface IBossLifeGaugeModel
    {
        IObservable<string> OnBossNameKey();

        IObservable<(float Value, float Max)> OnChangeHp();

        IObservable<bool> OnShowGauge();
    }
}
