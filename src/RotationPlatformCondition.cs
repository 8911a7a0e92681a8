/*
 * Saved state for a rotating platform: only whether it may rotate.
 */
namespace Gardador.SBW
{
    public class RotationPlatformCondition : GimmickCondition
    {
        public bool IsRotatable { get; private set; }

        public void SetIsRotatable(bool value)
        {
            IsRotatable = value;
        }
    }
}
