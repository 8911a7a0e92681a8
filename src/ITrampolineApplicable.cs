/*
 * Implemented by objects that react on entering a trampoline; the trampoline is passed in.
 */
namespace Gardador.SBW
{
    public interface ITrampolineApplicable
    {
        public abstract void OnEnterTrampline(Trampoline trampoline);
    }
}
