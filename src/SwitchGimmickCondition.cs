/*
 * Stores one switch's saved on state inside an area condition.
 */
namespace Gardador.SBW
{
    public class SwitchGimmickCondition : GimmickCondition
    {
        public bool IsSwitchOn { get; private set; }

        public void SetIsSwitchOn(bool value)
        {
            IsSwitchOn = value;
        }
    }
}
