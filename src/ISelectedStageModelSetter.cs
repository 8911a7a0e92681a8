/*
 * Write side of the selected-stage model: choosing a world and stage, loading its scene as a
 * UniTask, showing or hiding the map UI, toggling objects, and saving the last played stage.
 */
using Cysharp.Threading.Tasks;


namespace Gardador.SBW
{
    public interface ISelectedStageModelSetter : ISelectedStageModel
    {
        void SelectedStage(int world, int stage);
        UniTask LoadStageSceneAsync(int world, int stage);
        UniTask LoadStageSceneAsync();
        void ShowStageSelectMapUI(bool isForciblyShowWorldName = false);
        void HideStageSelectMapUI();
        void ChangeActiveGameObjects(bool isActive);
        void SaveAsLastPlayedStage();
        void SetActiveMapObjects(bool isActive);
    }
}
