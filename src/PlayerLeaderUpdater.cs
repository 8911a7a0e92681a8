/*
 * Sets the leader flag on one player at a time and picks a replacement when the leader dies.
 * Initialize validates the stored leader index. Then, for each player added to playerList, it
 * makes that player leader if its ID matches the stored index, and it watches the player's death
 * state. A leader's death during play calls SetNewLeader, which keeps the stored index if that
 * player is alive and otherwise chooses the highest-scoring living player. On stage success the
 * top scorer's ID is stored as the leader index.
 */
using System;
using System.Linq;
using UniRx;
using Zenject;

namespace Gardador.SBW
{
    /// <summary>リーダーのプレイヤーを更新するクラス</summary>
    public class PlayerLeaderUpdater : IPlayerLeaderUpdater, IInitializable, IDisposable
    {
        /// <summary>管理対象のプレイヤーリスト</summary>
        [Inject]
        IPlayerList playerList = default;

        /// <summary>プレイヤーのリーダー設定制御クラス</summary>
        [Inject]
        IPlayerLeaderConditionSetter leaderConditionSetter = default;

        /// <summary>ステージスコア管理クラス</summary>
        [Inject]
        IStageScore stageScore = default;

        /// <summary>ゲーム状態</summary>
        [Inject]
        IGameState gameState = default;

        /// <summary>ステージクリアイベント</summary>
        [Inject]
        IStageSuccessEvent stageSuccessEvent = default;

        /// <summary>リーダーのプレイヤーが変更されたタイミングで通知するサブジェクト</summary>
        private readonly Subject<IPlayer> onLeaderChanged = new Subject<IPlayer>();

        /// <summary>Unirx処理管理用クラス</summary>
        private readonly CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>リーダーのプレイヤーが変更されたタイミングで通知するストリーム</summary>
        public IObservable<IPlayer> OnLeaderChanged => onLeaderChanged;

        /// <summary>リーダーのプレイヤーをセットする</summary>
        /// <param name="leaderPlayer">リーダーにするプレイヤー</param>
        public void SetLeaderPlayer(IPlayer leaderPlayer)
        {
            foreach (var player in playerList.Players)
            {
                // Every player's flag is rewritten, so the previous leader is cleared; passing a
                // player that is not in the list leaves nobody flagged.
                var isLeader = player == leaderPlayer;
                player.Condition.SetIsLeader(isLeader);
            }

            onLeaderChanged.OnNext(leaderPlayer);
        }

        /// <summary>初期化処理</summary>
        public void Initialize()
        {
            // 保存データの判定
            leaderConditionSetter.ValidateLeaderPlayer();

            // リーダーのプレイヤーの死亡判定とリーダーの更新
            playerList.OnPlayerAdded.Subscribe(player =>
            {
                var leaderIndex = leaderConditionSetter.LeaderIndex;
                if (player.Condition.ID == leaderIndex)
                {
                    SetLeaderPlayer(player);
                }

                // The death state is polled every frame and only changes pass. A change either to
                // dead or to alive triggers the new-leader check, but only while playing and only
                // for the current leader.
                this
                    .ObserveEveryValueChanged(_ => player.Condition.IsDead)
                    .DistinctUntilChanged()
                    .Where(_ => gameState.Current.Value == GameState.Playing)
                    .Where(_ => player.Condition.IsLeader) // リーダーのプレイヤーの場合のみ通知する
                    .Subscribe(_ =>
                    {
                        SetNewLeader();
                    })
                    .AddTo(disposables);
            })
            .AddTo(disposables);

            // ステージクリア時に一度だけ更新する
            stageSuccessEvent.OnResultRecieved.Subscribe(_ =>
            {
                // Dead players are included here, and only the stored index changes; no player's
                // leader flag is touched.
                var result = playerList.Players
                    .OrderByDescending(x => stageScore.GetScore(x.Condition.ID))
                    .FirstOrDefault();
                leaderConditionSetter.SetLeaderIndex(result.Condition.ID);
            })
            .AddTo(disposables);
        }

        /// <summary>Disposeのタイミングで開放する</summary>
        public void Dispose()
        {
            // Dispose
            disposables.Dispose();

            // 参照クリア
            onLeaderChanged.Dispose();
            playerList = null;
        }

        /// <summary>死んだ時に新しいリーダーを設定する</summary>
        private void SetNewLeader()
        {
            var alivePlayerList = playerList.Players.Where(x => !x.Condition.IsDead);
            // If everyone is dead, the leader stays as it was.
            if (!alivePlayerList.Any())
            {
                return;
            }

            var leaderIndex = leaderConditionSetter.LeaderIndex;

            var result = alivePlayerList.FirstOrDefault(x => x.Condition.ID == leaderIndex);
            if (result == null)
            {
                // Example: stored index 1 belongs to a dead player and living players 0 and 2
                // score 300 and 500, so player 2 is chosen. On equal scores the earlier player in
                // the list wins because the sort is stable.
                result = alivePlayerList
                    .OrderByDescending(x => stageScore.GetScore(x.Condition.ID))
                    .FirstOrDefault();
            }

            leaderConditionSetter.SetLeaderIndex(result.Condition.ID);
            SetLeaderPlayer(result);
        }
    }
}
