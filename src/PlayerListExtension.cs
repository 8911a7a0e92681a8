/*
 * Adds bulk operations over IPlayerList that set the active or playable state on all registered
 * players, or count them. Each method walks Players in order. Only SetPlayersActive and
 * GetAlivePlayerCount treat dead players differently.
 */
namespace Gardador.SBW
{
    /// <summary>IPlayerList 用の拡張クラス</summary>
    public static class PlayerListExtension
    {
        /// <summary>記録されたプレイヤーのActive状態を設定する</summary>
        public static void SetPlayersActive(this IPlayerList playerList, bool isActive)
        {
            foreach (var player in playerList.Players)
            {
                // Dead players are always deactivated, even when isActive is true, so they stay
                // hidden when the rest are shown.
                if (player.Condition.IsDead)
                {
                    player.SetActive(false);
                    continue;
                }

                player.SetActive(isActive);
            }
        }

        /// <summary>記録されたプレイヤーのActive状態を設定する。死亡状態も考慮しない</summary>
        public static void SetPlayersActiveIncludeDeadPlayer(this IPlayerList playerList, bool isActive)
        {
            foreach (var player in playerList.Players)
            {
                // Unlike SetPlayersActive, this shows dead players too when isActive is true.
                player.SetActive(isActive);
            }
        }

        /// <summary>記録されたプレイヤーのプレイ可能状態を設定する</summary>
        /// <param name="isPlayable">プレイ可能状態にどうかする</param>
        public static void SetPlayersPlayable(this IPlayerList playerList, bool isPlayable)
        {
            foreach (var player in playerList.Players)
            {
                player.SetPlayable(isPlayable);
            }
        }

        /// <summary>マルチプレイか</summary>
        public static bool IsMultiPlayerExsists(this IPlayerList playerList)
        {
            // One or zero registered players both count as single play.
            return playerList.Players.Count > 1;
        }

        /// <summary>生きているプレイヤーの数を返す</summary>
        /// <returns>生存しているプレイヤー数</returns>
        public static int GetAlivePlayerCount(this IPlayerList playerList)
        {
            // An empty list yields 0.
            var alivePlayerCount = 0;
            foreach (var player in playerList.Players)
            {
                if (player.Condition.IsDead)
                {
                    continue;
                }

                alivePlayerCount++;
            }

            return alivePlayerCount;
        }
    }
}
