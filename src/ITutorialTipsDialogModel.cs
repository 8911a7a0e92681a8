/*
 * Gives the tutorial tips dialog its tutorial model, tips data and main container keys.
 */
namespace Gardador.SBW
{
    public interface ITutorialTipsDialogModel
    {
        ITutorialModel TutorialModel {  get; }
        ITipsDialogData TipsDialogDataList { get; }
        string MainPageContainerKey {  get; }
        string MainModalContainerKey { get; }
    }
}
