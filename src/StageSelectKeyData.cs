/*
 * An asset that stores seven strings set in the inspector and exposes each one unchanged through a
 * read-only property of IStageSelectKeyData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "StageSelectKeyData", menuName = "Gardador/SBW/StageSelectKeyData")]
    public class StageSelectKeyData : ScriptableObject, IStageSelectKeyData
    {
        [SerializeField] private string stageSelectPageContainerKey;
        [SerializeField] private string stageSelectMapPageContainerKey;
        [SerializeField] private string stageSelectViewKey;
        [SerializeField] private string stageSelectMapViewKey;
        [SerializeField] private string subStageViewKey;
        [SerializeField] private string miniStageConfirmationViewKey;
        [SerializeField] private string miniStageConfirmationPageContainerKey;

        public string StageSelectPageContainerKey => stageSelectPageContainerKey;
        public string StageSelectMapPageContainerKey => stageSelectMapPageContainerKey;
        public string StageSelectViewKey => stageSelectViewKey;
        public string StageSelectMapViewKey => stageSelectMapViewKey;
        /// <summary>
        /// The property name SubStageSelectViewKey differs from its backing field subStageViewKey;
        /// Unity binds saved asset data by the field name.
        /// </summary>
        public string SubStageSelectViewKey => subStageViewKey;
        public string MiniStageConfirmationViewKey => miniStageConfirmationViewKey;
        public string MiniStageConfirmationPageContainerKey => miniStageConfirmationPageContainerKey;
    }
}
