/*
 * Runs an area's intro as an awaitable UniTask.
 */
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public interface IAreaIntroSequencer
    {
        UniTask Execute();
    }
}
