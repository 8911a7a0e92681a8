/*
 * Contract that exposes a single float Weight value.
 */
namespace Gardador.SBW
{
    public interface ILotWeight
    {
        float Weight { get; }
    }
}
