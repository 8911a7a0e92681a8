/*
 * Page that exposes its key guide parent as a public field.
 */
namespace Gardador.SBW
{
    using UnityScreenNavigator.Runtime.Core.Page;

    public class TutorialView : Page
    {
        public KeyGuideParent keyGuideParent;
    }
}
