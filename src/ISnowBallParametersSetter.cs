/*
 * Extends the snow ball parameters with one setter, for PlayableMoveSpeed only.
 */
namespace Gardador.SBW
{
    public interface ISnowBallParametersSetter : ISnowBallParameters
    {
        void SetPlayableMoveSpeed(float value);
    }
}
