/*
 * Ability panel setter; it declares no members.
 */
namespace Gardador.SBW
{
    public interface IAbilityPanelSetter
    {
    }
}
