/*
 * Modal subclass with no members of its own; all behaviour comes from Modal.
 */
using UnityScreenNavigator.Runtime.Core.Modal;
using UnityScreenNavigator.Runtime.Foundation;

namespace Gardador.SBW {
    public class TreasureCollectionExpandModalView : Modal { }
}
