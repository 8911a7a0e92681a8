/*
 * Keys that name the tutorial views (main, message, key guide and tips dialog) and the sub
 * container.
 */
namespace Gardador.SBW
{
    public interface ITutorialKeyData
    {
        string TutorialViewKey { get; }
        string TutorialMessageViewKey { get; }
        string TutorialKeyGuideViewKey { get; }
        string TutorialTipsDialogViewKey { get; }
        string TutorialSubContainerKey { get; }
    }
}
