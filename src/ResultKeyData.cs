/*
 * Asset holding the result page container key and the view keys for the result, treasure result
 * and result score views, set in the inspector and returned unchanged through IResultKeyData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "ResultKeyData", menuName = "Gardador/SBW/ResultKeyData")]
    public class ResultKeyData : ScriptableObject, IResultKeyData
    {
        [SerializeField] private string resultPageContainerKey;
        [SerializeField] private string resultViewKey;
        [SerializeField] private string treasureResultViewKey;
        [SerializeField] private string resultScoreViewKey;

        public string ResultPageContainerKey => resultPageContainerKey;
        public string ResultViewKey => resultViewKey;
        public string TreasureResultViewKey => treasureResultViewKey;
        public string ResultScoreViewKey => resultScoreViewKey;
    }
}
