/*
 * Zenject signal that carries the cut to start playing.
 */
using Zenject;

namespace Gardador.SBW
{
    public class ScenarioCutStartSignal
    {
        public IScenarioCut cut;
    }
}
