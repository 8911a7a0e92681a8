/*
 * Saved state for a moving platform: only whether it may move.
 */
namespace Gardador.SBW
{
    public class MovingPlatformCondition : GimmickCondition
    {
        public bool IsMovable { get; private set; }

        public void SetIsMovable(bool value)
        {
            IsMovable = value;
        }
    }
}
