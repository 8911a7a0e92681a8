// Stand-in: the DOTween namespaces that src imports; nothing in them is used.
namespace DG.Tweening.Plugins.Core.PathCore
{
    internal static class NamespaceAnchor
    {
    }
}

namespace DG.Tweening.Plugins.Options
{
    internal static class NamespaceAnchor
    {
    }
}
