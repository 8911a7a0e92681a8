/*
 * Serialized world numbers at which, per the headers, the charge action, upper kick, drill kick
 * and backflip unlock, exposed read-only through IPlayerUnlockActionSettings. None has a code
 * default, so each is 0 until the asset sets it.
 */
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    [CreateAssetMenu(menuName = "SnowBros/Settings/Player/UnlockAction")]
    public class PlayerUnlockActionSettings : ScriptableObject ,IPlayerUnlockActionSettings
    {
        [SerializeField, Header("チャージアクション解放ワールド")]
        private int gaugeChargeUnlockWorld;
        
        [SerializeField, Header("アッパーキック解放ワールド")]
        private int upperKickUnlockWorld;
        
        [SerializeField, Header("ドリルキック解放ワールド")]
        private int drillKickUnlockWorld;
        
        [SerializeField, Header("バックフリップ解放ワールド")]
        private int backFlipUnlockWorld;

        public int GaugeChargeUnlockWorld => gaugeChargeUnlockWorld;
        public int UpperKickUnlockWorld => upperKickUnlockWorld;
        public int DrillKickUnlockWorld => drillKickUnlockWorld;
        public int BackFlipUnlockWorld => backFlipUnlockWorld;
    }
}
