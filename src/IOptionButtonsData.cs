/*
 * Maps an option screen type to the button types it shows, and each button type to the entry names
 * of its label and description text.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IOptionButtonsData
    {
        IReadOnlyList<OptionButtonType> FindShowOptionButtonTypeList(OptionType type);

        /// <summary>ローカライズのテキスト取得</summary>
        string FindLabelTextEntryName(OptionButtonType type);

        /// <summary>説明欄のテキスト</summary>
        string FindDescriptionTextEntryName(OptionButtonType type);
    }
}
