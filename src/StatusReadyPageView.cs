/*
 * Empty Page subclass that gives the ready screen its own page component type.
 */
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class StatusReadyPageView : Page
    {
    }
}
