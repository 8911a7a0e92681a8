/*
 * Provides a read-only list of demo scene speaker data entries.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IDemoSceneSpeakerMasterData
    {
        public IReadOnlyList<DemoSceneSpeakerData> DataList { get; }
    }
}
