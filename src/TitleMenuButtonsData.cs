/*
 * An asset that maps each title menu button type to a label entry key and a description text, and
 * holds the list of types to show. Both Find methods search the entry list by type and return a
 * field of the first match.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [System.Serializable]
    public class TitleMenuButtonData
    {
        [SerializeField] private TitleMenuButtonType type;
        [SerializeField] private string labelEntryKey;
        [SerializeField] private string descriptionText;

        public TitleMenuButtonType TitleMenuButtonType => type;
        public string LabelEntryKey => labelEntryKey;
        public string DescriptionText => descriptionText;
    }

    [CreateAssetMenu(fileName = "TitleMenuButtonsData", menuName = "Gardador/SBW/TitleMenuButtonsData")]
    public class TitleMenuButtonsData : ScriptableObject, ITitleMenuButtonsData
    {
        [SerializeField] private List<TitleMenuButtonData> titleMenuButtonDataList = new List<TitleMenuButtonData>();
        /// <summary>
        /// This list keeps the order set in the inspector; its types are not checked against the
        /// button data.
        /// </summary>
        [SerializeField] private List<TitleMenuButtonType> showTitleMenuButtonTypeList = new List<TitleMenuButtonType>();

        public IReadOnlyList<TitleMenuButtonType> ShowTitleMenuButtonTypeList => showTitleMenuButtonTypeList;
        
        public string FindLabelEntryKey(TitleMenuButtonType type)
        {
            // Expects an entry for the type: with none, Find yields null and the property read
            // throws NullReferenceException, as in FindDescriptionText.
            return titleMenuButtonDataList
                .Find(x => x.TitleMenuButtonType == type)
                .LabelEntryKey;
        }

        public string FindDescriptionText(TitleMenuButtonType type)
        {
            return titleMenuButtonDataList
                .Find(x => x.TitleMenuButtonType == type)
                .DescriptionText;
        }
    }
}
