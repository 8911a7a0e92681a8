/*
 * Base for updaters that each run one kind of mission contents, typed by the condition class T.
 * Register creates a T from the mission data and stores it in the condition repository. Start
 * resets that condition and adds it to the running list. Each finish path sets the success flag,
 * marks the condition done, removes it from the list and announces the finish. Tick advances
 * elapsed time and fails timed-out missions, and Initialize fails no-damage missions when the
 * player is hit.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    /// ミッションの進行状況を1種類更新するクラス
    /// </summary>
    public abstract class MissionUpdater<T> : IMissionUpdater, IInitializable, ITickable, IDisposable
        where T : MissionCondition, new()
    {
        public abstract MissionContents ContentsType { get; }

        [Inject] protected IGameState gameState;
        [Inject] protected IMissionConditionSetter missionConditionRepository;
        [Inject] protected IMissionEventTrigger missionEvent;
        [Inject] protected IGiftbugCounter giftbugCounter;
        [Inject] protected IPlayerDamageEvent playerDamageEvent;

        protected readonly CompositeDisposable disposables = new();
        /// <summary>
        /// Conditions found while iterating conditionList are collected in removeList first,
        /// because removing from a List during foreach throws. Every path clears removeList
        /// afterwards.
        /// </summary>
        protected readonly List<T> conditionList = new(16);
        protected readonly List<T> removeList = new(16);

        /// <summary>
        /// ミッションクリア進行管理オブジェクトにミッションを登録
        /// </summary>
        public virtual void Register(MissionData mission)
        {
            var condition = new T();
            condition.GenerateContents(mission);
            missionConditionRepository.Register(condition);
        }

        public virtual void Start(MissionData mission)
        {
            // A mission that is already running is ignored, so a second Start doesn't reset its
            // progress.
            var condition = missionConditionRepository.GetCondition(mission.ID) as T;
            if (conditionList.Contains(condition))
                return;

            // Reset clears done, success and elapsed time left from a previous run before the
            // mission goes live.
            condition.Reset();

            conditionList.Add(condition);
            missionEvent.NotifyStarted(mission);
        }

        public void Finish(MissionData mission, bool isSuccess)
        {
            // Ignores missions whose condition is not of this updater's type or is not running, so
            // this path never announces the same finish twice.
            if (missionConditionRepository.GetCondition(mission.ID) is not T condition)
                return;
            if (!conditionList.Contains(condition))
                return;

            // Success is set before done, so a listener reacting to the done flag already sees the
            // outcome. Removal happens before the finish is announced.
            condition.SetIsSucceed(isSuccess);
            condition.SetIsDone(true);
            conditionList.Remove(condition);
            missionEvent.NotifyFinished(condition.Data);
        }

        public virtual void Finish(MissionType missionType)
        {
            foreach (var condition in conditionList)
            {
                // Only missions of the requested type end, and all of them end as failures.
                if (condition.Data.Type == missionType)
                {
                    removeList.Add(condition);
                }
            }

            foreach (var removeCondition in removeList)
            {
                removeCondition.SetIsSucceed(false);
                removeCondition.SetIsDone(true);
                conditionList.Remove(removeCondition);
                missionEvent.NotifyFinished(removeCondition.Data);
            }

            removeList.Clear();
        }

        /// <summary>
        /// 初期化時、UniRx等の購読イベントに登録する処理を書く
        /// </summary>
        public virtual void Initialize()
        {
            playerDamageEvent.OnDamaged
                .Where(_ => gameState.Current.Value == GameState.Playing) // 停止中にプレイヤーに攻撃判定が入る対策
                .Subscribe(_ =>
                {
                    foreach (var condition in conditionList)
                    {
                        // Any damage fails every running no-damage mission at once.
                        if (condition.Data.IsNoDamageMission)
                        {
                            removeList.Add(condition);
                        }
                    }

                    foreach (var removeCondition in removeList)
                    {
                        removeCondition.SetIsSucceed(false);
                        removeCondition.SetIsDone(true);
                        conditionList.Remove(removeCondition);
                        missionEvent.NotifyFinished(removeCondition.Data);
                    }

                    removeList.Clear();
                })
                .AddTo(disposables);
        }

        /// <summary>
        /// 毎フレームごとに進行管理クラスを1回転させて、タイムアップを判定して失敗させる
        /// </summary>
        public virtual void Tick()
        {
            if (gameState.Current.Value != GameState.Playing)
            {
                return;
            }

            // Time does not advance while the game isn't in the Playing state or while a gift bug
            // count is pending.
            if (0 < giftbugCounter.Count.Value)
            {
                return;
            }

            foreach (var condition in conditionList)
            {
                // Example: at 60 frames per second with a 10-second limit, roughly 600 frames pass
                // before IsTimeUp turns true.
                condition.AddElapsedTime(Time.deltaTime);
                if (condition.IsTimeUp)
                {
                    removeList.Add(condition);
                }
            }

            foreach (var removeCondition in removeList)
            {
                removeCondition.SetIsSucceed(false);
                removeCondition.SetIsDone(true);
                conditionList.Remove(removeCondition);
                missionEvent.NotifyFinished(removeCondition.Data);
            }

            removeList.Clear();
        }

        /// <summary>
        /// アプリケーション終了時に依存性の解消
        /// </summary>
        public virtual void Dispose()
        {
            disposables.Dispose();
        }
    }
}
