/*
 * Shared, observable list of map players. The generator adds and removes entries, and each change
 * is pushed to subscribers right after the list is updated, so a handler that reads Players
 * already sees the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Gardador.SBW
{
    public class StageSelectMapPlayerList : IStageSelectMapPlayerListSetter, IStageSelectMapPlayerList
    {
        private readonly List<IStageSelectMapPlayerSetter> players = new List<IStageSelectMapPlayerSetter>();
        private readonly Subject<IStageSelectMapPlayer> onPlayerAdded = new Subject<IStageSelectMapPlayer>();
        private readonly Subject<IStageSelectMapPlayer> onPlayerRemoved = new Subject<IStageSelectMapPlayer>();

        public IReadOnlyList<IStageSelectMapPlayerSetter> Players => players;
        public IObservable<IStageSelectMapPlayer> OnPlayerAdded => onPlayerAdded;
        public IObservable<IStageSelectMapPlayer> OnPlayerRemoved => onPlayerRemoved;

        public bool TryGetPlayer(int index, out IStageSelectMapPlayer player)
        {
            // Linear search that returns the first player with that index; it gives null and false
            // when none match.
            player = players.Where(x => x.Index == index).FirstOrDefault();
            return player != null;
        }

        public void Add(IStageSelectMapPlayerSetter player)
        {
            players.Add(player);
            onPlayerAdded.OnNext(player);
        }

        public void Remove(IStageSelectMapPlayerSetter player)
        {
            players.Remove(player);
            onPlayerRemoved.OnNext(player);
        }
    }
}
