/*
 * Shows a shrinking gauge above a player while a move-speed buff is active. Start hooks the buff
 * added and removed events of each player listed at that moment. When the buff is added, the
 * matching item effect supplies a remaining-time stream, which becomes a fill ratio handed to the
 * view with the player's transform. When the buff is removed, the view drops that transform's
 * gauge.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>
    ///     時間制限のあるアイテムのゲージを表示させるクラス
    /// </summary>
    public class PlayerTimeLimitedItemGaugePresenter : MonoBehaviour
    {
        [SerializeField] private PlayerTimeLimitedItemGaugeView view;
        [Inject]                IPlayerList                     playerList;

        private void Start()
        {
            // 現在プレイヤーの数分処理を行う
            foreach (IPlayer player in playerList.Players)
            {
                SubscribeMoveSpeedUpCondition(player);
            }
        }

        // ---スピードアップの状態を監視する
        private void SubscribeMoveSpeedUpCondition(IPlayer player)
        {
            // プレイヤーにスピードアップが付与された監視
            player.BuffCondition.OnAdded
                .TakeUntilDestroy(this)
                .Where(x => x == PlayerBuff.MoveSpeedUp)
                .Subscribe(_ =>
                {
                    // No gauge is shown if the item effect is missing or is not the move-speed
                    // type.
                    if (!player.ItemEffectCondition.TryGetCondition(ItemID.PowerUp_MoveSpeed,
                            out ItemEffectCondition condition))
                    {
                        return;
                    }

                    if (condition is not ItemEffectMoveSpeedUpCondition moveSpeedUpCondition)
                    {
                        return;
                    }

                    // スピードアップの残り時間を0～1の小数点で渡し、ゲージを描画
                    IObservable<float> fill = moveSpeedUpCondition.RemainingTime
                        .Select(value => value / moveSpeedUpCondition.EffectDuration);

                    // The fill is remaining time over duration, so 2.5 left of 10 gives 0.25. The
                    // view keys gauges by transform, so a repeated buff while a gauge is shown
                    // keeps the first one.
                    view.Add(player.Transform, fill);
                });

            // プレイヤーからスピードアップが取り除かれたらゲージを消す
            player.BuffCondition.OnRemoved
                .TakeUntilDestroy(this)
                .Where(x => x == PlayerBuff.MoveSpeedUp)
                .Subscribe(_ =>
                {
                    view.Remove(player.Transform);
                });
        }
    }
}
