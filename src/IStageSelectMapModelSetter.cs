/*
 * Adds loading the stage select map scene for a world number as a cancellable UniTask.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Gardador.SBW
{

    public interface IStageSelectMapModelSetter : IStageSelectMapModel
    {
        UniTask LoadStageSelectMapSceneAsync(int worldNumber, CancellationToken cancellationToken = default);
    }

}
