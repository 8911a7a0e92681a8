/*
 * Runs an area's outro as an awaitable UniTask.
 */
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public interface IAreaOutroSequence
    {
        UniTask Execute();
    }
}
