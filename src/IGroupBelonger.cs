/*
 * Generic contract that exposes an object's group, typed by GroupType.
 */
namespace Gardador.SBW
{
    public interface IGroupBelonger<GroupType>
    {
        GroupType Group { get; }
    }
}
