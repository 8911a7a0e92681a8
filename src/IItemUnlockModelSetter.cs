/*
 * Adds NotifyFinished, the producer side of the OnFinished event.
 */
namespace Gardador.SBW
{
    public interface IItemUnlockModelSetter : IItemUnlockModel
    {
        void NotifyFinished();
    }
}
