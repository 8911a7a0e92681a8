/*
 * Collects the transforms of players staying in any of several strike areas into one list without
 * duplicates. The owner reads Targets and calls ClearTargets each frame, and must call Dispose to
 * end the area subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class LightningStrikeTriggerArea : IDisposable
    {
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        public LightningStrikeArea[] Areas { get; private set; }
        public IReadOnlyList<Transform> Targets => targets;

        private List<Transform> targets = new List<Transform>();

        public LightningStrikeTriggerArea(LightningStrikeArea[] areas)
        {
            // Stay events from every area feed one stream, so a player inside two overlapping
            // areas is still listed once.
            Areas = areas;

            // 任意のトリガーエリアにプレイヤーが滞在してたら追跡の対象にする
            areas.Select(x => x.OnPlayerStay)
            .Merge()
            .Select(other => other.transform)
            .Where(other => !targets.Contains(other))
            .Subscribe(other => targets.Add(other)).AddTo(disposables);
        }

        /// <summary>
        /// トリガーエリアにいるターゲットを全て削除する
        /// </summary>
        public void ClearTargets()
        {
            targets.Clear();
        }

        public void Dispose()
        {
            disposables.Dispose();
        }
    }
}
