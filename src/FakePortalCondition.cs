/*
 * Saved fake portal state recording whether its reward was already given.
 */
namespace Gardador.SBW
{
    public class FakePortalCondition : GimmickCondition
    {
        public bool IsCompleted { get; private set; }

        public void SetIsCompleted(bool value)
        {
            IsCompleted = value;
        }
    }
}
