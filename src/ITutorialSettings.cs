/*
 * Holds the tutorial data sets as a mutable List.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface ITutorialSettings
    {
        List<TutorialDataSet> TutorialDataSet { get; }
    }
}
