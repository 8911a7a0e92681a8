/*
 * Awards score for a heal item collected by a player whose HP is already full. For each pick-up
 * notification that arrives while the item is not yet marked as got, it looks the player up by ID.
 * If their HP is full, it sends a score notification with the stage's heal item score and this
 * object's position.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
	/// <summary>
	/// プレイヤーのHPを回復するアイテムを設定するクラス
	/// </summary>
	public class FieldItemHeal : MonoBehaviour
	{
		#region SerializeField
		/// <summary>
		/// アイテムにつける自立型
		/// </summary>
		[SerializeField]
		private FieldItemObject fieldItemObject;
        #endregion

        #region Inject

        /// <summary>
        /// プレイヤー情報リスト
        /// </summary>
        [Inject]
        private readonly IPlayerList playerList;

        /// <summary>
        /// スコア獲得通知トリガー
        /// </summary>
        [Inject]
        private readonly IScoreItemGetEventTrigger scoreEventTrigger;

        /// <summary>
        /// ステージスコア設定
        /// </summary>
        [Inject]
        private readonly IStageScoreSettings stageScoreSettings;
        #endregion

        /// <summary>
        /// 回収時の処理を登録する
        /// </summary>
        private void Start()
        {
			// 回収通知
            fieldItemObject.OnPickedUpAsObservable
				.TakeUntilDestroy(this) // 消滅後は無視
				.Where(_ => !fieldItemObject.IsGot.Value) // 回収済みなら無視
				.Subscribe(pickUpper =>
				{
                    // HPが満タンの時に回収したら、回復アイテムのスコアをプレイヤーに付与
                    if (playerList.GetPlayerFromID(pickUpper.ID).Condition.IsHpFull)
                    {
                        // The IsGot filter passes on the first pick-up because
                        // FieldItemObject.OnPickedUp publishes the notification before setting the
                        // flag; when HP is not full, nothing is done here.
                        int healScore = stageScoreSettings.HealItemScore;
                        var scoreContents = new GetScoreItemContents(pickUpper.ID, healScore, this.transform.position);
                        scoreEventTrigger.NotifyGetScoreItem(scoreContents);
                    }
                });
        }
	}
}
