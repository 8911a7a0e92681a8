/*
 * Loads an area's scene by world, stage and area numbers, and unloads it.
 */
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public interface IAreaSceneLoader
    {
        UniTask Load(int world, int stage, int area);

        UniTask Unload();
    }
}
