/*
 * Asset exposing one inspector-set key for the skip gauge view through ISkipMasterData.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(fileName = "SkipMasterData", menuName = "Gardador/SBW/SkipMasterData")]
    public class SkipMasterData : ScriptableObject, ISkipMasterData
    {
        [SerializeField] private string skipGaugeViewKey;

        public string SkipGaugeViewKey => skipGaugeViewKey;
    }
}
