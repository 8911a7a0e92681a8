/*
 * Read side of the sound effect collection: the group names, the page container key, and the
 * PlayerInput in use.
 */
using System.Collections.Generic;
using UnityEngine.InputSystem;

namespace Gardador.SBW
{

    public interface ISoundEffectCollectionModel
    {
        IReadOnlyList<string> SoundGroupNames { get; }
        string MainPageContainerKey { get; }
        PlayerInput PlayerInput { get; }
    }

}
