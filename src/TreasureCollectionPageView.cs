/*
 * Empty page that the treasure collection presenter hooks its lifecycle events to.
 */
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class TreasureCollectionPageView : Page { }
}
