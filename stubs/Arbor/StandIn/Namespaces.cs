// Namespace markers: src imports these Arbor namespaces without using anything from them, so each holds only an empty internal class.
namespace Arbor.Blackboards
{
    internal static class NamespaceMarker
    {
    }
}

namespace Arbor.BuiltInBehaviours
{
    internal static class NamespaceMarker
    {
    }
}
