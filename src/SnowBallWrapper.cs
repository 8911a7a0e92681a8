/*
 * Collects objects into the snowball while wrapping is switched on. On trigger contact, a wrapable
 * that accepts wrapping is added, reparented onto the ball's surface and announced through
 * OnAdded. The ball is then healed by a curve of the new count. Remove reparents the object back
 * and announces it through OnRemoved. CanWrapPlayer decides from the ball's condition whether a
 * given player may be taken in.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using Zenject;
using System.Linq;

namespace Gardador.SBW
{
    /// <summary>
    /// 何かを包む処理を担当するクラス
    /// </summary>
    public class SnowBallWrapper : MonoBehaviour
    {
        [SerializeField]
        private Transform wrapParent;
        private readonly List<IWrapable> wrapables = new List<IWrapable>();
        private readonly Subject<IWrapable> onAdded = new Subject<IWrapable>();
        private readonly Subject<IWrapable> onRemoved = new Subject<IWrapable>();
        [SerializeField]
        private SnowBallConditionContainer conditionContainer;
        private SnowBallCondition Condition => conditionContainer.Condition;
        [Inject]
        private ISnowBallParameters parameters;
        [Inject]
        private IAchievementContentsUnlocker achievementUnlocker;

        public IReadOnlyList<IWrapable> Wrapables => wrapables;
        public IObservable<IWrapable> OnAdded => onAdded;
        public IObservable<IWrapable> OnRemoved => onRemoved;

        //値

        private bool isWrapable;

        /// <returns>引数のプレイヤーIDを包めるかどうか</returns>
        public bool CanWrapPlayer(IPlayerID playerID)
        {
            if (Condition.IsBroken) return false;
            // Only a blown-off ball that is not broken, not set to break on hit, has health left
            // and was last damaged by a player qualifies.
            if (Condition.IsOnBrowOff == false) return false;
            if (Condition.IsBreakOnHit) return false;
            if (Condition.Hp.Value <= 0) return false;
            if (Condition.DamageOwner.Owner != DamageOwner.Player) return false;
            DamageOwnerPlayer ownerPlayer = Condition.DamageOwner as DamageOwnerPlayer;
            // The player who sent the ball is excluded unless the ball has already hit an
            // obstacle.
            if (playerID == ownerPlayer.ID &&
              Condition.IsHitObstacle == false)
            {
                return false;
            }
            return true;
        }

        public void SetIsWrapable(bool isWrapable)
        {
            this.isWrapable = isWrapable;
        }

        public void Add(IWrapable wrapable)
        {
            // Duplicates are ignored, so subscribers see each object once.
            if (wrapables.Contains(wrapable)) return;

            wrapables.Add(wrapable);

            SetUpParent(wrapable, wrapParent);

            // Subscribers run after reparenting, and the list already counts the new object, which
            // the size listener reads.
            onAdded.OnNext(wrapable);

            wrapable.OnAddedWrapper(this);

            achievementUnlocker.UnlockSnowballWrapAchievement(wrapables.Count);
        }

        public void Remove(IWrapable wrapable)
        {
            if (wrapables.Contains(wrapable) == false) return;
            wrapables.Remove(wrapable);

            // Returns the object to the parent it reports as its own.
            SetUpParent(wrapable, wrapable.WrapParent);

            onRemoved.OnNext(wrapable);
        }

        // 木を折る際など親であるパーティクルが切れるので対応するために使用
        public void SetUpParent(IWrapable wrapable, Transform parent)
        {
            if (WrapableUtility.IsValid(wrapable) == false) return;
            var dir = wrapable.WrapObj.transform.position - transform.position;
            // Projects the object onto the ball surface: center at origin, radius 2 and object at
            // (0,0,5) end at (0,0,2).
            var pos = transform.position + dir.normalized * Condition.Radius;

            // Scale is reapplied after reparenting so the local scale stays the same under the new
            // parent.
            var currentScale = wrapable.WrapObj.transform.localScale;
            wrapable.WrapObj.transform.SetParent(parent);
            wrapable.WrapObj.transform.position = pos;
            wrapable.WrapObj.transform.localScale = currentScale;
        }

        /// <summary>
        /// Empties the list only, with no reparenting and no events.
        /// </summary>
        public void Clear()
        {
            wrapables.Clear();
        }


        private void OnTriggerEnter(Collider other)
        {
            // Switched on by SnowBallPlayable while the ball is being played.
            if (isWrapable == false) return;
            IWrapable wrapable = other.gameObject.GetComponent<IWrapable>();

            if (wrapable == null) return;
            if (wrapable.TryWrap())
            {
                Add(wrapable);
                var curve = parameters.AddFreezeAmountCurvePerWrap;
                // The heal scales with the count: HpMax 100 and a curve value of 0.1 at three
                // objects add 10.
                float add = SnowBallCondition.HpMax * curve.Evaluate(wrapables.Count);
                Condition.Health.Add(add);
            }
        }
    }
}
