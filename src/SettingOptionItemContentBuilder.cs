/*
 * Turns the current option-menu model and display settings into SettingOptionItemContent rows for
 * the settings screen. BuildContentList produces the full ordered set of rows for a menu context.
 * RefreshContent rebuilds one row after its value changes by dispatching on the row's ItemType to
 * the same per-type factory. Each factory reads the model at call time, so results are snapshots;
 * arrow flags come from comparing the current index or value with the ends of its range. Both
 * dependencies arrive by Zenject field injection and must be set before any method is called.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using static Gardador.SBW.SettingOptionItem;

namespace Gardador.SBW
{
    public class SettingOptionItemContentBuilder : ISettingOptionItemContentBuilder
    {
        /// <summary>
        /// Source of the indices, lists, volumes and display state that every factory reads.
        /// </summary>
        [Inject]
        private ISettingOptionMenuModel model = default;
        [Inject]
        private DisplaySettingManager displaySettingManager = default;

        /// <summary>
        /// Returns a new object rather than updating the one passed in. Only ItemType is read from
        /// it, plus SoundOptionButtonType for sound rows, because the three sound rows share one
        /// ItemType and differ only by that button type. Returns null for an ItemType with no case,
        /// so callers must handle a missing result.
        /// </summary>
        public SettingOptionItemContent RefreshContent(SettingOptionItemContent content)
        {
            switch (content.ItemType)
            {
                case SettingOptionItem.ItemType.Difficulty:
                    return CreateDifficultyContent();

                case SettingOptionItem.ItemType.Sound:
                    return CreateSoundContent(content.SoundOptionButtonType);

                case SettingOptionItem.ItemType.TextLanguage:
                    return CreateTextLanguageContent();

                case SettingOptionItem.ItemType.VoiceLanguage:
                    return CreateVoiceLanguageContent();

                case SettingOptionItem.ItemType.Fullscreen:
                    return CreateFullscreenContent();

                case SettingOptionItem.ItemType.Resolution:
                    return CreateResolutionContent();

                case SettingOptionItem.ItemType.Vsync:
                    return CreateVsyncContent();

                default:
                    return null;
            }
        }

        /// <summary>
        /// For Top and StageSelectMap the list has nine rows in this order: difficulty, BGM, SE,
        /// Voice, text language, voice language, fullscreen, resolution, vsync. InGame gets only
        /// the three sound rows, and any other OptionType returns an empty list.
        /// </summary>
        public IReadOnlyList<SettingOptionItemContent> BuildContentList(OptionType optionType)
        {
            // Local helper so both menu branches build the three sound rows in the same BGM, SE,
            // Voice order.
            List<SettingOptionItemContent> CreateSoundContentList()
            {
                return new List<SettingOptionItemContent>()
                {
                    CreateSoundContent(SoundOptionButtonType.BGM),
                    CreateSoundContent(SoundOptionButtonType.SE),
                    CreateSoundContent(SoundOptionButtonType.Voice),
                };
            }

            List<SettingOptionItemContent> contentList = new List<SettingOptionItemContent>();
            switch (optionType)
            {
                case OptionType.Top:
                case OptionType.StageSelectMap:
                    contentList.Add(CreateDifficultyContent());

                    contentList.AddRange(CreateSoundContentList());

                    contentList.Add(CreateTextLanguageContent());
                    contentList.Add(CreateVoiceLanguageContent());

                    contentList.Add(CreateFullscreenContent());
                    contentList.Add(CreateResolutionContent());
                    contentList.Add(CreateVsyncContent());
                    break;

                case OptionType.InGame:
                    contentList.AddRange(CreateSoundContentList());
                    break;
            }
            return contentList;
        }

        /// <summary>
        /// The index must lie within DifficultyDataList or the indexer throws. The arrows mark
        /// whether a step is possible: with three entries, index 0 gives left false and right true,
        /// and index 2 gives left true and right false. The keys are formatted from the entry's
        /// string form, so an entry whose text is Hard gives Option_DifficultyHard,
        /// Option_DifficultyHard_Guide and Option_DifficultyHard_Caption.
        /// </summary>
        private SettingOptionItemContent CreateDifficultyContent()
        {
            var dataList = model.DifficultyDataList;
            var index = model.DifficultyDataListIndex;
            var difficultyType = dataList[index];
            return new SettingOptionItemContent(
                new SettingOptionItemContent.BuildData()
                {
                    ItemType = SettingOptionItem.ItemType.Difficulty,
                    ItemTextEntryKey = DifficultyItemTextEntryKey,
                    ContentTextKey = string.Format(DifficultyTextEntryKey, difficultyType),
                    IsActiveLeftArrow = index > 0,
                    IsActiveRightArrow = dataList.Count - 1 > index,
                    GuideTextEntryKey = string.Format(DifficultyGuideTextEntryKey, difficultyType),
                    CaptionTextEntryKey = string.Format(DifficultyCaptionTextEntryKey, difficultyType),
                });
        }
        /// <summary>
        /// The local model is the option model and shadows the field, so the volume lookup goes
        /// through this.model explicitly. The stored decibel value is converted with SoundUtility
        /// and scaled to the button's integer range, rounding down. A converted volume of 0.55 with
        /// a max of 10 gives 5, so both arrows show; 0 hides the left arrow and 10 hides the right.
        /// The guide key uses the enum name, so BGM gives Option_Setting_BGM_Guide.
        /// </summary>
        private SettingOptionItemContent CreateSoundContent(SoundOptionButtonType type)
        {
            var model = this.model.OptionModel;
            var volumeParameterName = model.SoundOptionButtonsData.FindVolumeParameterName(type);
            var volume = SoundUtility.DecibelToVolume(this.model.GetSoundVolume(volumeParameterName));
            var maxValue = model.SoundOptionButtonsData.FindMaxValue(type);
            var value = Mathf.FloorToInt(volume * maxValue);

            return new SettingOptionItemContent(
                new SettingOptionItemContent.BuildData()
                {
                    ItemType = SettingOptionItem.ItemType.Sound,
                    ItemTextEntryKey = model.SoundOptionButtonsData.FindLabelTextEntryName(type),
                    SoundVolumeParameterName = volumeParameterName,
                    SoundValue = value,
                    SoundOptionButtonType = type,
                    IsActiveLeftArrow = value > 0,
                    IsActiveRightArrow = maxValue > value,
                    GuideTextEntryKey = string.Format(SoundGuideTextEntryKey, type),
                });
        }
        /// <summary>
        /// Uses the same arrow rule as difficulty. The content key is the selected entry's own
        /// LabelTextEntryName rather than a formatted template, and the index must be valid for the
        /// list.
        /// </summary>
        private SettingOptionItemContent CreateTextLanguageContent()
        {
            var index = model.TextLanguageDataListIndex;
            var dataList = model.TextLanguageOptionButtonsDataList;

            return new SettingOptionItemContent(
                new SettingOptionItemContent.BuildData()
                {
                    ItemType = SettingOptionItem.ItemType.TextLanguage,
                    ItemTextEntryKey = TextLanguageItemTextEntryKey,
                    ContentTextKey = dataList[index].LabelTextEntryName,
                    IsActiveLeftArrow = index > 0,
                    IsActiveRightArrow = dataList.Count - 1 > index,
                    GuideTextEntryKey = TextLanguageGuideTextEntryKey,
                });
        }
        /// <summary>
        /// Mirrors the text language row, using the voice language index and list.
        /// </summary>
        private SettingOptionItemContent CreateVoiceLanguageContent()
        {
            var index = model.VoiceLanguageDataListIndex;
            var dataList = model.VoiceLanguageOptionButtonsDataList;

            return new SettingOptionItemContent(
                new SettingOptionItemContent.BuildData()
                {
                    ItemType = SettingOptionItem.ItemType.VoiceLanguage,
                    ItemTextEntryKey = VoiceLanguageItemTextEntryKey,
                    ContentTextKey = dataList[index].LabelTextEntryName,
                    IsActiveLeftArrow = index > 0,
                    IsActiveRightArrow = dataList.Count - 1 > index,
                    GuideTextEntryKey = VoiceLanguageGuideTextEntryKey,
                });
        }
        /// <summary>
        /// Only ExclusiveFullScreen counts as checked; FullScreenWindow, MaximizedWindow and
        /// Windowed all show an unchecked toggle. Toggle rows set no arrow flags, so both arrows
        /// stay hidden.
        /// </summary>
        private SettingOptionItemContent CreateFullscreenContent()
        {
            var mode = model.DisplaySetting.fullscreenMode;
            return new SettingOptionItemContent(
                new SettingOptionItemContent.BuildData()
                {
                    ItemType = SettingOptionItem.ItemType.Fullscreen,
                    ItemTextEntryKey = FullscreenGuideTextEntryKey,
                    ToggleCheck = mode == FullScreenMode.ExclusiveFullScreen,
                    GuideTextEntryKey = ""
                });
        }
        /// <summary>
        /// Shows the raw width and height, for example 1920 x 1080, without localization. The
        /// arrows depend on where GetResolutionIndex places the current resolution within
        /// displaySettingManager.Resolutions, not on a model list.
        /// </summary>
        private SettingOptionItemContent CreateResolutionContent()
        {
            var resolution = model.DisplaySetting.resolution;
            var index = displaySettingManager.GetResolutionIndex(resolution);
            return new SettingOptionItemContent(
                new SettingOptionItemContent.BuildData()
                {
                    ItemType = SettingOptionItem.ItemType.Resolution,
                    ItemTextEntryKey = ResolutionGuideTextEntryKey,
                    NonLocalizedText = $"{resolution.x} x {resolution.y}",
                    IsActiveLeftArrow = index > 0,
                    IsActiveRightArrow = displaySettingManager.Resolutions.Count - 1 > index,
                    GuideTextEntryKey = ""
                });
        }
        /// <summary>
        /// The checked state mirrors the model's vsync flag directly; as with fullscreen, no arrows
        /// are set.
        /// </summary>
        private SettingOptionItemContent CreateVsyncContent()
        {
            return new SettingOptionItemContent(
                new SettingOptionItemContent.BuildData()
                {
                    ItemType = SettingOptionItem.ItemType.Vsync,
                    ItemTextEntryKey = VsyncGuideTextEntryKey,
                    ToggleCheck = model.DisplaySetting.vsync,
                    GuideTextEntryKey = ""
                });
        }

        // NOTE: 一旦仕様策定時の文言をそのまま利用。UIに合わせて文言調整が入る可能性があるので注意
        private static readonly string DifficultyItemTextEntryKey = "Option_Difficulty";
        /// <summary>
        /// Templates filled by string.Format in the difficulty factory; {0} receives the selected
        /// difficulty entry.
        /// </summary>
        private static readonly string DifficultyTextEntryKey = "Option_Difficulty{0}";
        private static readonly string DifficultyGuideTextEntryKey = "Option_Difficulty{0}_Guide";
        private static readonly string DifficultyCaptionTextEntryKey = "Option_Difficulty{0}_Caption";

        private static readonly string TextLanguageItemTextEntryKey = "Option_Language_Item";
        private static readonly string TextLanguageGuideTextEntryKey = "Option_Setting_Language_Guide";

        private static readonly string VoiceLanguageItemTextEntryKey = "Option_VoiceLanguage_Item";
        private static readonly string VoiceLanguageGuideTextEntryKey = "Option_Setting_VoiceLanguage_Guide";

        /// <summary>
        /// {0} receives the SoundOptionButtonType name, which gives one guide key per sound row.
        /// </summary>
        private static readonly string SoundGuideTextEntryKey = "Option_Setting_{0}_Guide";

        /// <summary>
        /// These three keys serve as the ItemTextEntryKey labels of the fullscreen, resolution and
        /// vsync rows.
        /// </summary>
        private static readonly string FullscreenGuideTextEntryKey = "Option_Setting_Fullscreen";
        private static readonly string ResolutionGuideTextEntryKey = "Option_Setting_Resolution";
        private static readonly string VsyncGuideTextEntryKey = "Option_Setting_Vsync";
    }
}
