// Stand-in for the ProjectorForLWRP asset's main component and Unity's Projector: they hold the projector settings src reads and writes; nothing is projected.
namespace UnityEngine
{
    public class Projector : Behaviour
    {
        public float farClipPlane { get; set; } = 100f;
    }
}

namespace ProjectorForLWRP
{
    public class ProjectorForLWRP : UnityEngine.MonoBehaviour
    {
        // The Projector on the same object, which this component renders through URP.
        public UnityEngine.Projector projector => GetComponent<UnityEngine.Projector>();
    }
}
