/*
 * Exposes world master data and whether a scene is loading.
 */
using UniRx;

namespace Gardador.SBW
{
    public interface IStageSelectMapModel
    {
        IWorldMasterData WorldMasterData { get; }
        bool IsLoadingScene { get; }
    }

}
