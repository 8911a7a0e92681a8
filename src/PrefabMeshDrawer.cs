/*
 * Declares an empty component that adds no behaviour of its own.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class PrefabMeshDrawer : MonoBehaviour
    {
    }
}
