/*
 * Exposes the PlayerInput for skipping, which ISkipModelSetter sets.
 */
using UnityEngine.InputSystem;

namespace Gardador.SBW
{

    public interface ISkipModel
    {
        PlayerInput PlayerInput { get; }
    }

}
