/*
 * A list of players with add and remove streams, a leader lookup and a lookup by IPlayerID; the
 * setter side adds and removes players.
 */
using System;
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IPlayerList
    {
        IReadOnlyList<IPlayer> Players { get; }
        IObservable<IPlayer> OnPlayerAdded { get; }
        IObservable<IPlayer> OnPlayerRemoved { get; }

        IPlayer GetLeader();
        /// <summary>ダメージイベントを発行したプレイヤーを取得する</summary>
        IPlayer GetPlayerFromID(IPlayerID playerID);
    }

    public interface IPlayerListSetter : IPlayerList
    {
        void Add(IPlayer player);
        void Remove(IPlayer player);
    }
}
