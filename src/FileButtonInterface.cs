/*
 * Describes a save-file button that exposes its UI button and submit, select and deselect streams.
 * Its setter view drives the display: enabled and interactable state, selection frame and color,
 * stage image or empty image, and the file number, played icon, date, stage name, stage number,
 * time, new game and world number texts.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public interface IFileButton
    {
        IUIButtonSetter Button { get; }

        IObservable<Unit> OnSubmitButton { get; }
        IObservable<Unit> OnSelectButton { get; }
        IObservable<Unit> OnDeselectButton { get; }
    }

    public interface IFileButtonSetter : IFileButton
    {
        void SetEnable(bool isEnable);
        void SetInteractable(bool interactable);
        void SetEnableSelectionFrame(bool isEnable);
        void SetColor(bool isSelected);

        void SetStageImageSprite(Sprite sprite);
        void SetEmptyStageImageSprite();

        /// <summary>
        /// Takes a text entry name plus a number, as does SetStageNumberText, while date and time
        /// take preformatted strings.
        /// </summary>
        void SetFileNumberText(string entryName, int num);

        void SetActivePlayedIcon(bool isActive);

        void SetActiveDateText(bool isActive);
        void SetDateText(string text);

        void SetActiveStageNameText(bool isActive);
        void SetStageNameText(string entryName);

        void SetActiveStageNumberText(bool isActive);
        void SetStageNumberText(string entryName, int num);

        void SetActiveTimeText(bool isActive);
        void SetTimeText(string text);

        void SetActiveNewGameText(bool isActive);

        void Select();
        void SetWorldNumberText(int world);

        void SetActiveWorldNumberText(bool isActive);
    }
}
