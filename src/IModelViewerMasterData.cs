/*
 * Read-only master data for the model viewer: three string keys for its container and pages, plus
 * the list of viewer entries.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface IModelViewerMasterData
    {
        string ModelViewerContainerKey { get; }
        string ModelNameListPageKey { get; }
        string TreasureCollectionExpandPageKey { get; }
        IReadOnlyList<ModelViewerData> ModelViewerDataList { get; }
    }
}
