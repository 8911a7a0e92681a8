/*
 * Holds the tips dialog data list and finds the tips that belong to a dialog key.
 */
using System.Collections.Generic;

namespace Gardador.SBW
{
    public interface ITipsDialogData
    {
        IReadOnlyList<TipsDialogData.Data> DataList { get; }

        public IReadOnlyList<ITipsData> FindTipsData(string dialogKey); 
    }
}
