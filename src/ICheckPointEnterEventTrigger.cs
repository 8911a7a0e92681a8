/*
 * Notify takes the check point that was reached, to report it entered.
 */
namespace Gardador.SBW
{
    public interface ICheckPointEnterEventTrigger
    {
        void Notify(ICheckPoint id);
    }
}
