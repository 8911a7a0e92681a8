/*
 * Empty Zenject signal fired when a cut ends or cannot be played.
 */
using Zenject;

namespace Gardador.SBW
{
    public class ScenarioCutFinishSignal
    {
    }
}
