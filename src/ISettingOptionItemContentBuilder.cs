/*
 * Builds the option item content list for an OptionType and refreshes a single content, returning
 * a content value.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{

    public interface ISettingOptionItemContentBuilder
    {
        /// <summary> セッティングコンテンツのリフレッシュ </summary>
        SettingOptionItemContent RefreshContent(SettingOptionItemContent content);

        IReadOnlyList<SettingOptionItemContent> BuildContentList(OptionType optionType);
    }

}
