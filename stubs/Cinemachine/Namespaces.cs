// Stand-in: the namespace that src imports; nothing in it is used.
namespace Cinemachine.Utility
{
    internal static class NamespaceAnchor
    {
    }
}
