/*
 * A world map button, exposed through its UI button setter.
 */
namespace Gardador.SBW
{
    public interface IWorldMapButton
    {
        IUIButtonSetter Button { get; }
    }
}
