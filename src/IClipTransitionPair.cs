/*
 * Pairs a string key with an Animancer transition.
 */
using Animancer;

namespace Gardador.SBW
{
    public interface IClipTransitionPair
    {
        string Key { get; }

        ITransition Transition { get; }
    }
}
