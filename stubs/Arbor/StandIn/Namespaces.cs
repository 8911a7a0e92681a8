// Namespace markers: src imports these Arbor, Animancer and PathCreation namespaces without using anything from them, so each holds only an empty internal class.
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

namespace Animancer.FSM
{
    internal static class NamespaceMarker
    {
    }
}

namespace PathCreation.Examples
{
    internal static class NamespaceMarker
    {
    }
}
