/*
 * Runs the stage start sequence as one awaitable Execute call.
 */
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{
    public interface IStageStartSequence
    {
        UniTask Execute();
    }
}
