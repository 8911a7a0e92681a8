// Stand-in: the namespace that src imports; nothing in it is used.
namespace UnityEngine.Localization.PropertyVariants.TrackedProperties
{
    internal static class NamespaceAnchor
    {
    }
}
