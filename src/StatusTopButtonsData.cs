/*
 * Maps each status top button type to a label text key, and holds as an asset the ordered list of
 * types that the status top menu shows.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gardador.SBW
{
    [System.Serializable]
    public class StatusTopButtonData
    {
        [SerializeField] private StatusTopButtonType type;
        [SerializeField] private string labelTextKey;
        public StatusTopButtonType StatusTopButtonType => type;
        public string LabelTextKey => labelTextKey;
    }
    
    [CreateAssetMenu(fileName = "StatusTopButtonsData", menuName = "Gardador/SBW/StatusTopButtonsData")]
    public class StatusTopButtonsData : ScriptableObject,IStatusTopButtonsData
    {
        [SerializeField] private List<StatusTopButtonData> statusTopButtonDataList = new List<StatusTopButtonData>();
        [SerializeField] private List<StatusTopButtonType> showStatusTopButtonTypeList = new List<StatusTopButtonType>();

        public IReadOnlyList<StatusTopButtonType> ShowStatusTopButtonTypeList => showStatusTopButtonTypeList;

        public string FindLabelTextKey(StatusTopButtonType type)
        {
            // List.Find returns the first entry with a matching type, so with duplicate types the
            // earliest one wins. A type with no entry leaves Find with null, so callers must ask
            // only for types that are listed.
            return statusTopButtonDataList.Find(x => x.StatusTopButtonType == type).LabelTextKey;
        }
    }
}
