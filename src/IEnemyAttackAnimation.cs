/*
 * Resets enemy attack animations, starts one by attack number, and checks whether one is playing.
 */
namespace Gardador.SBW
{
    public interface IEnemyAttackAnimation
    {
        void ResetAttackAnimation();

        void StartAttackAnimation(int attackNo);

        bool IsAttackAnimationPlaying();
    }
}
