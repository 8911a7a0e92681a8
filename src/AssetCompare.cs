/*
 * Outputs true when the two asset fields hold the same object, compared with the == operator on
 * their values, so two empty fields also compare equal.
 */
using Arbor;
using UnityEngine;

namespace Gardador.SBW
{
    /// <summary>
    /// アセットの比較結果を返す
    /// </summary>
    [AddComponentMenu("")]
    [AddBehaviourMenu("SBW/AssetCompare")]
    public class AssetCompare : Calculator
    {
        [SerializeField] private FlexibleAssetObject asset1;
        [SerializeField] private FlexibleAssetObject asset2;
        [SerializeField] private OutputSlotBool result;

        public override void OnCalculate()
        {
            result.SetValue(asset1.value == asset2.value);
        }
    }
}
