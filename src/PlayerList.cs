/*
 * Holds the registered players in one list, exposes it read-only and reports each addition and
 * removal through observable streams. Lookups scan the list in order and return the first
 * leader-flagged player or the first player with a matching ID, or null when none matches.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Gardador.SBW
{
    /// <summary>PlayerMediatorの管理クラス</summary>
    public class PlayerList : IPlayerListSetter, IPlayerList, IDisposable
    {
        /// <summary>プレイヤーのリスト</summary>
        private readonly List<IPlayer> players = new List<IPlayer>();

        /// <summary>プレイヤーが追加された時に通知するサブジェクト</summary>
        private readonly Subject<IPlayer> onPlayerAdded = new Subject<IPlayer>();

        /// <summary>プレイヤーが削除された時に通知するサブジェクト</summary>
        private readonly Subject<IPlayer> onPlayerRemoved = new Subject<IPlayer>();

        /// <summary>IReadonlyのプレイヤーのリスト</summary>
        private IReadOnlyList<IPlayer> readOnlyPlayers = default;

        /// <summary>プレイヤーのリスト</summary>
        public IReadOnlyList<IPlayer> Players => readOnlyPlayers;

        /// <summary>プレイヤーが追加された時に通知するストリーム</summary>
        public IObservable<IPlayer> OnPlayerAdded => onPlayerAdded;

        /// <summary>プレイヤーが削除された時に通知するストリーム</summary>
        public IObservable<IPlayer> OnPlayerRemoved => onPlayerRemoved;

        /// <summary>コンストラクタ</summary>
        public PlayerList()
        {
            // The read-only wrapper views the same list, so Players reflects later additions and
            // removals without being rebuilt.
            readOnlyPlayers = players.AsReadOnly();
        }

        /// <summary>プレイヤーを追加する</summary>
        public void Add(IPlayer player)
        {
            players.Add(player);
            // Notification comes after insertion, so subscribers already find the player in
            // Players.
            onPlayerAdded.OnNext(player);
        }

        /// <summary>プレイヤーを削除する</summary>
        public void Remove(IPlayer player)
        {
            players.Remove(player);
            // Subscribers are notified even when the player was not in the list.
            onPlayerRemoved.OnNext(player);
        }

        /// <summary>リーダーのプレイヤーを取得する</summary>
        /// <returns>リーダーのプレイヤー。存在しない場合はnull</returns>
        public IPlayer GetLeader()
        {
            // If several players are flagged, the earliest in the list is returned.
            for (var i = 0; i < Players.Count; i++)
            {
                var player = Players[i];
                if (player.Condition.IsLeader)
                {
                    return player;
                }
            }

            return null;
        }

        /// <summary>IDからプレイヤーを取得</summary>
        /// <returns> IDと一致するプレイヤー。存在しない場合はnull</returns>
        public IPlayer GetPlayerFromID(IPlayerID playerID)
        {
            foreach (var player in players)
            {
                if (player.Condition.ID == playerID.ID)
                {
                    return player;
                }
            }

            return null;
        }

        /// <summary>
        /// Clearing the list also empties the Players view, since both share the same storage.
        /// </summary>
        public void Dispose()
        {
            // リストクリア
            players.Clear();

            // ストリームを解放
            onPlayerAdded.Dispose();
            onPlayerRemoved.Dispose();
        }
    }
}
