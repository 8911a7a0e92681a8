/*
 * A sound option model type that adds no members.
 */
namespace Gardador.SBW
{
    public interface ISoundOptionModelSetter : ISoundOptionModel
    {
    }
}
