/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class ParticleSizeFitToCollider : MonoBehaviour
    {
    }
}
