/*
 * Saved state of one gate: only whether its trigger was active.
 */
namespace Gardador.SBW
{
    public class ToriiCondition : GimmickCondition
    {
        public bool IsActive { get; private set; }

        public void SetIsActive(bool isActive)
        {
            IsActive = isActive;
        }
    }
}
