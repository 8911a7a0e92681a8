/*
 * Holds the single key that names the world map menu.
 */
namespace Gardador.SBW
{
    public interface IWorldMapMenuKeyData
    {
        string WorldMapMenuKey { get; }
    }
}
