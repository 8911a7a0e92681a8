/*
 * World numbers at which four actions unlock. These are the same four actions whose Can flags
 * IPlayerParametersSetter can set: gauge charge, upper kick, drill kick and back flip.
 */
namespace Gardador.SBW
{
    public interface IPlayerUnlockActionSettings
    {
        /// <summary>ゲージチャージを解放するワールド</summary>
        int GaugeChargeUnlockWorld { get; }
        
        /// <summary>アッパーキックを解放するワールド</summary>
        int UpperKickUnlockWorld { get; }
        
        /// <summary>ドリルキックを解放するワールド</summary>
        int DrillKickUnlockWorld { get; }
        
        /// <summary>バク宙を解放するワールド</summary>
        int BackFlipUnlockWorld { get; }
    }
}
