/*
 * A group member whose triggers can be switched on or off together.
 */
namespace Gardador.SBW
{
    public interface ITriggerGroupBelonger<GroupType> : IGroupBelonger<GroupType>
    {
        void SetEnableTriggers(bool enabled);
    }
}
