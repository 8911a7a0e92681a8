/*
 * A score item lying in the field. Picking it up reports its score once. If it is still
 * uncollected when its lifetime ends, it plays a lost animation and then destroys its GameObject.
 * CreateContainer fixes score and lifetime from the item ID, and Start reads lifeTime to start the
 * timer, so CreateContainer must run before Start or the timer fires after 0 seconds.
 */
using UnityEngine;
using UniRx;
using Zenject;
using Animancer;
using System;

namespace Gardador.SBW
{
    public class Prize : FieldItemObject
    {
        [SerializeField] private AnimancerComponent animator;
        [SerializeField] private AnimationClip lostAnimClip;
        [Inject] private IPrizeSettings settings;
        [Inject] private IScoreItemGetEventTrigger scoreEventTrigger;
        [Inject] private IIngameCommonParameters ingameCommonParameters;


        private int score;
        private float lifeTime;


        public override void OnPickedUp(IItemPickUpper pickUpper)
        {
            // An item already collected reports nothing, so its score is never counted twice.
            if (isGot.Value)
            {
                return;
            }

            GetScoreItemContents contents = new GetScoreItemContents(pickUpper.ID, score, this.transform.position);
            // The score event fires before the base pickup handling runs.
            scoreEventTrigger.NotifyGetScoreItem(contents);

            base.OnPickedUp(pickUpper);
        }

        public override void CreateContainer(FieldItemData item)
        {
            base.CreateContainer(item);

            score = GetScore(item.ID);
            lifeTime = GetLifeTime(item.ID);
        }

        protected override void Start()
        {
            // 一定時間後ロストアニメーション再生
            Observable.Timer(TimeSpan.FromSeconds(lifeTime))
                .TakeUntilDestroy(this)
                .Where(_ => !isGot.Value)
                .Subscribe(_ =>
                {
                    // The isGot filter above skips this when the item was collected before the
                    // timer fired.
                    PlayLostAnimation();
                });


            base.Start();
        }

        private void PlayLostAnimation()
        {
            animator
                .PlayAsObservable(lostAnimClip)
                .TakeUntilDestroy(this)
                .Subscribe(_ =>
                {
                    // The GameObject is destroyed when the observable returned for the lost clip
                    // emits.
                    GameObject.Destroy(gameObject);
                });
        }

        /// <summary>
        /// スコアを取得
        /// </summary>
        private int GetScore(ItemID itemID)
        {
            // Rounds up: a base score of 10 with a multiplier of 1.25 gives 12.5, stored as 13.
            return Mathf.CeilToInt(settings.GetScore(itemID) * ingameCommonParameters.ItemScoreMultiplier);
        }

        /// <summary>
        /// 生存時間を取得
        /// </summary>
        private float GetLifeTime(ItemID itemID)
        {
            float lifeTime = settings.GetLifeTime(itemID);

            // Green tea keeps its base lifetime, giftbugs use their own multiplier, and every
            // other ID uses the sushi multiplier.
            if (itemID == ItemID.Score_GreenTea)
            {
                return lifeTime * 1f;
            }
            else if (itemID == ItemID.Score_Giftbug)
            {
                return lifeTime * ingameCommonParameters.GiftbugLifeTimeMultiplier;
            }
            else
            {
                return lifeTime * ingameCommonParameters.SushiLifeTimeMultiplier;
            }
        }
    }
}
