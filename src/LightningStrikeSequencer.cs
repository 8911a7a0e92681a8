/*
 * Plays a fixed series of lightning steps, one step per Sequence entry. Each step picks one ground
 * point per bound area, fires its own pooled LightningStrike, and waits its WaitTime before the
 * next step. IsPlaying stays true until the last step's wait has passed.
 */
using System;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class LightningStrikeSequencer : LightningStrikeBase
    {
        [SerializeField]
        private Sequence[] sequences;
        [SerializeField]
        private LightningStrike strikePrefab;

        private LightningStrike[] strikes;
        private InternalTimer sequenceWaitTimer;
        private int currentIndex;

        public bool IsPlaying { get; private set; }

        private Sequence CurrentSequence => sequences[currentIndex];
        private LightningStrike CurrentStrike => strikes[currentIndex];

        public void StartSequence()
        {
            if (sequences == null || sequences.Length == 0) return;

            IsPlaying = true;
            currentIndex = 0;
            ExecuteStrike();
            // The wait starts together with the warning, so WaitTime is counted from the
            // prediction circle, not from the strike.
            sequenceWaitTimer.Start(CurrentSequence.WaitTime);
        }

        private void Awake()
        {
            sequenceWaitTimer = new InternalTimer(this);
            // One strike object per step, each holding one effect per area of that step, so
            // consecutive steps never share effects.
            strikes = new LightningStrike[sequences.Length];
            // シーケンスの数分のGameObjectを先に生成しておく
            for (int i = 0; i < strikes.Length; i++)
            {
                strikes[i] = Instantiate(strikePrefab, transform);
                strikes[i].SpawnEffects(sequences[i].Bindings.StrikeAreas.Length);
            }
        }

        private void Start()
        {
            sequenceWaitTimer.OnFinished.TakeUntilDestroy(this).Subscribe(_ =>
            {
                // Example: waits of 1, 2 and 3 seconds fire the steps at 0, 1 and 3 seconds and
                // clear IsPlaying at 6.
                if (IsLastSequence())
                {
                    IsPlaying = false;
                    return;
                }

                currentIndex++;
                ExecuteStrike();
                sequenceWaitTimer.Start(CurrentSequence.WaitTime);
            });
        }

        private void ExecuteStrike()
        {
            var areas = CurrentSequence.Bindings.StrikeAreas;
            var circleSize = CurrentSequence.Bindings.StrikeCircleSize;
            var points = new Vector3[areas.Length];
            for (int i = 0; i < areas.Length; i++)
            {
                // Each area gets a ground point from the raycast search, or from the pathfinding
                // fallback when every try misses.
                points[i] = GetRandomGroundPointOnArea(areas[i]);
            }

            CurrentStrike.Execute(points, circleSize);
        }

        private bool IsLastSequence()
        {
            // True when currentIndex is on the final entry, for example index 2 of 3.
            return sequences.Length <= currentIndex + 1;
        }

        [Serializable]
        public class StrikeAreaBindings
        {
            [Header("落雷範囲")]
            [SerializeField]
            private float strikeCircleSize;
            [SerializeField]
            [Header("落雷エリア")]
            private LightningStrikeArea[] strikeAreas;

            public float StrikeCircleSize => strikeCircleSize;
            public LightningStrikeArea[] StrikeAreas => strikeAreas;
        }

        [Serializable]
        public class Sequence
        {
            [SerializeField]
            private StrikeAreaBindings bindings;
            [Header("待機時間")]
            [SerializeField]
            private float waitTime;

            public float WaitTime => waitTime;
            public StrikeAreaBindings Bindings => bindings;
        }
    }
}
