/*
 * Builds controller option content by option type, after being initialized with input action
 * override settings.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public interface IControllerOptionContentBuilder
    {
        void Initialize(PlayerInputActionOverrideSettings settings);
        ControllerOptionContent Build(ControllerOptionType type);
    }
}
