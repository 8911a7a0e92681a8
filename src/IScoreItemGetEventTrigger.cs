/*
 * Takes a GetScoreItemContents payload, the same type IStageScoreEvent streams.
 */
namespace Gardador.SBW
{

    public interface IScoreItemGetEventTrigger
    {
        /// <summary>
        /// スコアアイテム獲得を通知します
        /// </summary>
        void NotifyGetScoreItem(GetScoreItemContents contents);
    }

}
