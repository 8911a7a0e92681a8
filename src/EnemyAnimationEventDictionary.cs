/*
 * Routes animation events by string id to registered actions and to observers. AddContents and
 * FindAnimationEventObservable both create the entry for an id on first use, so subscribing before
 * any actions are registered works. ExecuteAnimationEvent looks up the event's stringParameter,
 * runs each registered action on its own target or on the given transform, then notifies
 * subscribers. An unknown id logs an error instead.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Gardador.SBW
{
    public class EnemyAnimationEventDictionary : IEnemyAnimationEventDictionary,
        IEnemyAnimationEventObservableFinder
    {
        private Dictionary<string, EnemyAnimationEventReaction> reactionDictionary =
            new Dictionary<string, EnemyAnimationEventReaction>();

        public void AddContents(EnemyAnimationEventContent eventContent)
        {
            var reaction = FindOrCreate(eventContent.Id);
            reaction.AddContents(eventContent);
        }

        private EnemyAnimationEventReaction FindOrCreate(string id)
        {
            // A null id throws here, since Dictionary keys cannot be null.
            if (reactionDictionary.TryGetValue(id, out var result))
            {
                return result;
            }

            var r = new EnemyAnimationEventReaction();
            reactionDictionary.Add(id, r);
            return r;
        }

        public IObservable<Unit> FindAnimationEventObservable(string id)
        {
            return FindOrCreate(id).OnAnimationEvent();
        }

        public void ExecuteAnimationEvent(AnimationEvent animationEvent, Transform transform)
        {
            var animationEventStringParameter = animationEvent.stringParameter;

            // Only ids that were registered or observed exist; no entry is created here.
            if (!reactionDictionary.TryGetValue(animationEventStringParameter, out var reaction))
            {
                Debug.LogError(
                    $"EnemyAnimationEventReceiver 指定のIDに対応するイベントがありません。 id={animationEventStringParameter} clip={animationEvent.animatorClipInfo.clip.name}");
                return;
            }

            reaction.Execute(animationEvent, transform);
        }

        private class EnemyAnimationEventReaction
        {
            /// <summary>
            /// Actions from every registration under the same id pile up here; duplicates are kept,
            /// so adding the same content twice runs its actions twice.
            /// </summary>
            private List<EnemyAnimationEventContent.Content> contents =
                new List<EnemyAnimationEventContent.Content>(8);

            private Subject<Unit> onAnimationEvent = new Subject<Unit>();

            public IObservable<Unit> OnAnimationEvent()
            {
                return onAnimationEvent;
            }

            public void Execute(AnimationEvent animationEvent, Transform defaultTarget)
            {
                foreach (var r in contents)
                {
                    if (r == null || r.action == null)
                    {
                        continue;
                    }

                    // Unity's overloaded null check also treats destroyed targets as missing, so
                    // they fall back to the default transform.
                    var tr = r.target != null ? r.target : defaultTarget;
                    r.action.Execute(animationEvent, tr);
                }

                // Subscribers are notified after the actions, even when the list is empty or every
                // entry was skipped.
                onAnimationEvent.OnNext(Unit.Default);
            }

            public void AddContents(EnemyAnimationEventContent eventContent)
            {
                // Entries are added by reference; a null Contents list throws here.
                foreach (var r in eventContent.Contents)
                {
                    this.contents.Add(r);
                }
            }
        }
    }
}
