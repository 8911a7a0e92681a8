/*
 * Declares the write side of a stage select panel: on top of the read interface, it can select,
 * unlock, clear and WindaClear the panel, and play an awaitable unlock animation.
 */
using Cysharp.Threading.Tasks;
using Gardador.SBW.Sound;
using System.Threading;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    public interface IStageSelectPanelSetter : IStageSelectPanel
    {
        void Select();
        void Unlock();
        void Clear();
        void WindaClear();
        /// <summary>
        /// スキップ可能なAsync
        /// </summary>
        UniTask PlayUnlockAnimation(IStageSelectMapBossObject bossEnemyObject = null, CancellationToken token = default);
    }
}
