/*
 * Resolves a stage's scene for each area, its structure, and how many areas it has.
 */
namespace Gardador.SBW
{
    public interface IStageListData
    {
        AssetReferenceScene GetScene(int world, int stage, int area);
        StageStructure GetStructure(int world, int stage);
        int GetAreaCount(int world, int stage);
    }
}
