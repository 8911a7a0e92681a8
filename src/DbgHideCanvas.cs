/*
 * An empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Gardador.SBW
{
    public class DbgHideCanvas : MonoBehaviour
    {
        
    }
}
