/*
 * Difficulty is held as a reactive property with its own setter. Controller option types are
 * stored per player index and read with a try pattern. The interface also exposes the current
 * locale, the audio mixer and an int stream for operation map changes.
 */
using Gardador.SBW.Sound;
using System;
using UniRx;
using UnityEngine.Audio;
using UnityEngine.Localization;

namespace Gardador.SBW
{
    public interface ISystemOptionSettings
    {
        IReadOnlyReactiveProperty<DifficultyType> Difficulty { get; }
        Locale CurrentLocale { get; }
        IObservable<int> OnOperationMapChanged { get; }
        AudioMixer AudioMixer { get; }

        void SetDifficulty(DifficultyType value);
        bool TryGetControllerOptionType(int playerIndex, out ControllerOptionType optionType);
        void SetControllerOptionType(int playerIndex, ControllerOptionType optionType);
    }
}
