/*
 * Write side of the player parameters: it applies ability parameters, sets movement and
 * orientation sharpness, and switches four Can flags.
 */
namespace Gardador.SBW
{
    public interface IPlayerParametersSetter : IPlayerParameters
    {
        /// <summary>アビリティによってパラメータを変更する</summary>
        void ApplyAbility(PlayerAbilityParameters abilityParams);
        
        /// <summary> 安定移動の速さ </summary>
        void SetMovementSharpness(float value);
        
        /// <summary> 回転速度 </summary>
        void SetOrientationSharpness(float value);
        
        /// <summary>
        /// Only gauge charge, upper kick, drill kick and back flip have setters here; the other Can
        /// flags have no direct setter on this interface.
        /// </summary>
        void SetCanGaugeCharge(bool value);

        void SetCanUpperKick(bool value);

        void SetCanDrillKick(bool value);

        void SetCanBackFlip(bool value);
    }
}
