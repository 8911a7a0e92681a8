/*
 * Describes the option menu buttons in two inspector lists: one gives each OptionButtonType its
 * label and description text entry names, the other gives each OptionType the ordered button types
 * to show. A caller can first get the button types for an option page and then ask for the label
 * and description entry of each one. Every lookup is a linear scan that takes the first match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// オプションボタンのデータ
    /// </summary>
    [System.Serializable]
    public class OptionButtonData
    {
        [SerializeField] private OptionButtonType type;
        // オプションボタンのテキスト
        [SerializeField] private string labelTextEntryName;
        // 説明用テキスト
        [SerializeField] private string descriptionTextEntryName;

        public OptionButtonType OptionButtonType => type;
        public string LabelTextEntryName => labelTextEntryName;
        public string DescriptionTextEntryName => descriptionTextEntryName;
    }
    
    /// <summary>
    /// オプションボタンリスト
    /// </summary>
    [System.Serializable]
    public class ShowOptionButtonList
    {
        [SerializeField] 
        private OptionType type;

        // 表示するボタンリスト
        [SerializeField] 
        private List<OptionButtonType> showOptionButtonTypeList = new();
        
        // それぞれのオプションページで表示するボタン
        public OptionType OptionType => type;
        /// <summary>
        /// Read-only view of the serialized list; the caller receives the buttons in inspector
        /// order.
        /// </summary>
        public IReadOnlyList<OptionButtonType> ShowOptionButtonTypeList => showOptionButtonTypeList;
    }

    [CreateAssetMenu(fileName = "OptionButtonsData", menuName = "Gardador/SBW/OptionButtonsData")]
    public class OptionButtonsData : ScriptableObject, IOptionButtonsData
    {
        [SerializeField] 
        private List<OptionButtonData> optionButtonDataList = new();
        
        // 表示するボタンリスト
        [SerializeField] 
        private List<ShowOptionButtonList> showOptionButtonTypeList = new();

        public IReadOnlyList<OptionButtonType> FindShowOptionButtonTypeList(OptionType type)
        {
            // Expects an entry for the requested option type; when a type appears twice, the first
            // entry's button list is returned.
            return showOptionButtonTypeList
                .Find(x => x.OptionType == type)
                .ShowOptionButtonTypeList;
        }

        public string FindLabelTextEntryName(OptionButtonType type)
        {
            // Both text lookups search optionButtonDataList the same way, so a button type listed
            // twice takes both its label and its description from the first entry.
            return optionButtonDataList.Find(x => x.OptionButtonType == type).LabelTextEntryName;
        }

        public string FindDescriptionTextEntryName(OptionButtonType type)
        {
            return optionButtonDataList.Find(x => x.OptionButtonType == type).DescriptionTextEntryName;
        }
    }
}
