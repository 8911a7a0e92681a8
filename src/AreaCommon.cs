/*
 * An empty MonoBehaviour that runs in edit mode as well as play mode.
 */
using UnityEngine;

namespace Gardador.SBW
{
    [ExecuteAlways]
    public class AreaCommon : MonoBehaviour
    {
    }
}
