/*
 * Lists stage select map players and finds one by index through a Try pattern.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{

    public interface IStageSelectMapPlayerList
    {
        IReadOnlyList<IStageSelectMapPlayerSetter> Players { get; }
        bool TryGetPlayer(int index, out IStageSelectMapPlayer player);
    }

}
