/*
 * Two controller option choices, TypeA valued 0 and TypeB valued 1.
 */
namespace Gardador.SBW
{
    public enum ControllerOptionType
    {
        TypeA = 0,
        TypeB = 1,
    }
}
