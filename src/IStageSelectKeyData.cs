/*
 * Holds the string keys for the stage select page containers and views, including the sub stage
 * select view and the mini stage confirmation view and container.
 */
namespace Gardador.SBW
{

    public interface IStageSelectKeyData
    {
        string StageSelectPageContainerKey { get; }
        string StageSelectMapPageContainerKey { get; }
        string StageSelectViewKey { get; }
        string StageSelectMapViewKey { get; }
        string SubStageSelectViewKey { get; }
        string MiniStageConfirmationViewKey { get; }
        string MiniStageConfirmationPageContainerKey { get; }
    }

}
