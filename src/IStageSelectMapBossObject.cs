/*
 * Shows or hides a boss object on the stage select map and plays its entry animation, cancellable
 * by token.
 */
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;


namespace Gardador.SBW
{
    public interface IStageSelectMapBossObject
    {
        void SetActive(bool isActive);
        UniTask PlayEntryAnimationAsync(CancellationToken token = default);
    }
}
