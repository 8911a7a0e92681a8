/*
 * Adds raising the continue notification and setting the IsContinue flag.
 */
namespace Gardador.SBW
{

    public interface IStageContinueEventTrigger : IStageContinueEvent
    {
        void Notify();
        void SetIsContinue(bool value);
    }

}
