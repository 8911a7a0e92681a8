/*
 * Runs the stage continue sequence as one awaitable UniTask.
 */
using Cysharp.Threading.Tasks;

namespace Gardador.SBW
{

    public interface IStageContinueSequence
    {
         UniTask Execute();
    }

}
