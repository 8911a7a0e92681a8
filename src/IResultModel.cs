/*
 * Read side of the result model: reactive score and coin values, per-player and total score
 * queries, a hi-score check, score-to-coin conversion, and page and view keys.
 */
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{

    public interface IResultModel
    {
        /// <summary>
        /// Typed as a UniTask, so a caller can await the score view's exit instead of subscribing.
        /// </summary>
        UniTask<Unit> OnPopExitScoreView { get; }
        UniTask<Unit> OnPopExitMultiPlayScoreView { get; }
        string MainPageContainerKey { get; }
        IResultKeyData ResultKeyData { get; }
        bool IsLoadingScene { get; }

        IReadOnlyReactiveProperty<int> Score { get; }
        IReadOnlyReactiveProperty<int> SushiCoin { get; }
        IPlayerList PlayerList { get; }
        IScoreGaugeColorMasterData GaugeColorMasterData { get; }

        int GetScore(int playerId);
        int GetTotalScore();
        bool IsHiScore();
        int GetMaxScorePlayerID();
        int ScoreToRewardCoin(int score);

        ITreasureResultModelSetter TreasureResultModel { get; }
        PlayerInput Input { get; }
    }

}
