/*
 * Extends the result model with the calls that change it: adding coins, popping score views,
 * finishing the result view, saving stage state and marking items obtained.
 */
namespace Gardador.SBW
{

    public interface IResultModelSetter : IResultModel
    {
        void AddCoin(int value);
        void PopExitScoreView();
        void PopExitMultiPlayScoreView();
        void NotifyFinishResultView();
        void SaveStageCondition();
        void SetIsItemObtained(ItemID itemID);
    }
}
