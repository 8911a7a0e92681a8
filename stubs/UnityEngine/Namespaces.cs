// Stand-in: the namespaces that src imports; nothing in them is used.
namespace UnityEngine.U2D
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.Profiling
{
    internal static class NamespaceAnchor
    {
    }
}

namespace UnityEngine.Profiling.Memory.Experimental
{
    internal static class NamespaceAnchor
    {
    }
}
