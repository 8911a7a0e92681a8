/*
 * Supplies the sound effect group names as a read-only list.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{

    public interface ISoundEffectGroupNamesMasterData
    {
        IReadOnlyList<string> SoundGroupNames { get; }
    }

}
