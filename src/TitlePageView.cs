/*
 * Empty Page subclass that gives the title page a concrete view type.
 */
using UnityEngine;
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class TitlePageView : Page
    {
    }
}
