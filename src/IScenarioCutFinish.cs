/*
 * Receiver for the scenario cut finish, called with a ScenarioCutFinishSignal.
 */
namespace Gardador.SBW
{

    public interface IScenarioCutFinish
    {
        void OnScenarioCutFinish(ScenarioCutFinishSignal signal);
    }

}
