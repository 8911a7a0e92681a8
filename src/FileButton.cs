/*
 * Presents one save-data slot on the file select screen: file number, date, time, world, stage
 * name, stage number and a stage image, or instead a new-game label and a stored fallback stage
 * sprite. Callers switch each text on or off with its SetActive method and fill it with the
 * matching setter; localized labels receive their numbers through a local variable named "0".
 * Input events are forwarded from the UIButton as observables, and SetColor recolors every element
 * at once for selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

namespace Gardador.SBW {
    /// <summary>
    /// セーブデータ選択ボタン
    /// </summary>
    public class FileButton : MonoBehaviour, IFileButtonSetter, IFileButton {
        [SerializeField]
        private UIButton button;
        public IUIButtonSetter Button => button;
        /// <summary>
        /// These forward the UIButton's callbacks directly, so subscribers see the same submit,
        /// select and deselect events without the button itself being exposed.
        /// </summary>
        public IObservable<Unit> OnSubmitButton => button.OnSubmitCallback;
        public IObservable<Unit> OnSelectButton => button.OnSelectCallback;
        public IObservable<Unit> OnDeselectButton => button.OnDeselectCallback;

        [SerializeField]
        private Image dataFrameImage;
        [SerializeField]
        private Image selectionFrameImage;

        [SerializeField]
        private TMP_Text fileNumberText;
        [SerializeField]     
        private LocalizeString fileNumberLocalize;

        [SerializeField]
        private Image stageImage;
        [SerializeField]
        private Sprite emptyStageImageSprite;
        [SerializeField]
        private Image playedIcon;
        [SerializeField]
        private TMP_Text playedIconText;
        [SerializeField]
        private TMP_Text dateText;
        [SerializeField]
        private TMP_Text timeText;
        [SerializeField]
        private TMP_Text stageNameText;
        [SerializeField]
        private LocalizeString stageNameLocalize;
        [SerializeField]
        private TMP_Text stageNumberText;
        [SerializeField]
        private LocalizeString stageNumberLocalize;
        [SerializeField]        
        private TMP_Text newGameText;

        [SerializeField]
        private Color selectColor;
        [SerializeField]
        private Color deselectColor;
        [SerializeField]
        private Color deselectNewGameTextColor;
        [SerializeField]
        private Color deselectPlayedIconColor;
        [SerializeField]
        private Color deselectPlayedIconTextColor;
        [SerializeField]
        private Color selectPlayedIconTextColor;
        [SerializeField]
        private Color deselectStageImageColor;

        [SerializeField]
        private TMP_Text worldNumberText;
        [SerializeField]
        private Color selectWorldNumberColor;
        [SerializeField]
        private Color deselectWorldNumberColor;
        [SerializeField]
        private LocalizeString worldNumberLocalize;

        /// <summary>
        /// SetEnable toggles the UIButton component, while SetInteractable changes its interactable
        /// flag; the two are independent switches.
        /// </summary>
        public void SetEnable(bool isEnable) {
            button.enabled = isEnable;
        }

        public void SetInteractable(bool interactable) {
            button.interactable = interactable;
        }

        public void SetEnableSelectionFrame(bool isEnable) {
            selectionFrameImage.enabled = isEnable;
        }
        /// <summary>
        /// Selected state uses selectColor for the frame and most texts and images, but the
        /// played-icon text and world number have their own selected colors. When deselected, the
        /// frame and main texts share deselectColor, while the new-game text, played icon, stage
        /// image, played-icon text and world number each use a dedicated color.
        /// </summary>
        public void SetColor(bool isSelected) {
            var color = isSelected ? selectColor : deselectColor;
            dataFrameImage.color = color;
            fileNumberText.color = color;
            dateText.color = color;
            timeText.color = color;
            stageNumberText.color = color;
            stageNameText.color = color;
            playedIconText.color = isSelected ? selectPlayedIconTextColor : deselectPlayedIconTextColor;
            newGameText.color = isSelected ? selectColor : deselectNewGameTextColor;
            playedIcon.color = isSelected ? selectColor : deselectPlayedIconColor;
            stageImage.color = isSelected ? selectColor : deselectStageImageColor;
            worldNumberText.color = isSelected ? selectWorldNumberColor : deselectWorldNumberColor;
        }

        public void SetStageImageSprite(Sprite sprite) {
            stageImage.sprite = sprite;
        }

        /// <summary>
        /// Replaces any stage sprite with the serialized emptyStageImageSprite.
        /// </summary>
        public void SetEmptyStageImageSprite() {
            stageImage.sprite = emptyStageImageSprite;
        }

        /// <summary>
        /// The number is handed to the LocalizeString as local variable "0", so the entry's text
        /// decides where it appears.
        /// </summary>
        public void SetFileNumberText(string entryName, int num) {
            fileNumberLocalize.SetEntry(entryName, new System.Collections.Generic.Dictionary<string, object> { { "0", num } });
        }

        /// <summary>
        /// Hiding uses SetActive on the GameObject rather than disabling a component, so any
        /// children disappear with it.
        /// </summary>
        public void SetActivePlayedIcon(bool isActive) {
            playedIcon.gameObject.SetActive(isActive);
        }

        public void SetActiveDateText(bool isActive) {
            dateText.gameObject.SetActive(isActive);
        }

        public void SetDateText(string text) {
            dateText.SetText(text);
        }

        public void SetActiveStageNameText(bool isActive) {
            stageNameText.gameObject.SetActive(isActive);
        }

        public void SetStageNameText(string entryName) {
            stageNameLocalize.SetEntry(entryName);
        }

        public void SetActiveStageNumberText(bool isActive) {
            stageNumberText.gameObject.SetActive(isActive);
        }

        public void SetStageNumberText(string entryName, int num) {
            stageNumberLocalize.SetEntry(entryName, new System.Collections.Generic.Dictionary<string, object> { { "0", num } });
        }

        /// <summary>
        /// Unlike the other localized setters, the entry key is fixed here and only the world
        /// number is supplied.
        /// </summary>
        public void SetWorldNumberText(int world) {
            worldNumberLocalize.SetEntry("File_WorldNumber", new System.Collections.Generic.Dictionary<string, object> { { "0", world } });
        }

        public void SetActiveTimeText(bool isActive) {
            timeText.gameObject.SetActive(isActive);
        }

        public void SetTimeText(string text) {
            timeText.SetText(text);
        }

        public void SetActiveNewGameText(bool isActive) {
            newGameText.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Moves UI focus to this slot through the UIButton's Select.
        /// </summary>
        public void Select() {
            button.Select();
        }

        public void SetActiveWorldNumberText(bool isActive) {
            worldNumberText.gameObject.SetActive(isActive);
        }
    }
}
