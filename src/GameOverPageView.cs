/*
 * Empty page that the game-over presenter attaches its lifecycle hooks to.
 */
using UnityScreenNavigator.Runtime.Core.Page;

namespace Gardador.SBW
{
    public class GameOverPageView : Page
    {
    }
}
