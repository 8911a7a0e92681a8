/*
 * Serializable world and stage pair that marks how far play has reached; a new instance starts at
 * world 1, stage 1.
 */
using System;
using UnityEngine;
using Zenject;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>
    /// 進行状況情報クラス
    /// </summary>
    [Serializable]
    public class GameProgress : IGameProgress
    {
        // ワールドNo
        [SerializeField] private int world;
        // ステージNo
        [SerializeField] private int stage;

        public int World => world;
        public int Stage => stage;

        public GameProgress()
        {
            Reset();
        }

        public GameProgress(int world, int stage)
        {
            SetProgress(world, stage);
        }

        public void SetProgress(int world, int stage)
        {
            this.world = world;
            this.stage = stage;
        }

        /// <summary>
        /// Reset goes through SetProgress, so the default constructor and the two-argument one
        /// share the same assignment path.
        /// </summary>
        public void Reset()
        {
            SetProgress(1, 1);
        }
    }
}
