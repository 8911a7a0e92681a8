/*
 * Receiver for the scenario cut start, called with a ScenarioCutStartSignal.
 */
namespace Gardador.SBW
{

    public interface IScenarioCutStart
    {
        void OnScenarioCutStart(ScenarioCutStartSignal signal);
    }

}
