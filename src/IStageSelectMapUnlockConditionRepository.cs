/*
 * Returns a stage's unlock condition and reads or writes a per-world introduction-done flag.
 */
namespace Gardador.SBW
{

    public interface IStageSelectMapUnlockConditionRepository
    {
        StageSelectMapUnlockCondition GetUnlockCondition(int world, int stage);
        bool IsIntroductionDone(int world);
        void SetIsIntroductionDone(int world, bool value);
    }

}
