// Namespace marker: src imports Animancer.FSM without using anything from it, so it holds only an empty internal class.
namespace Animancer.FSM
{
    internal static class NamespaceMarker
    {
    }
}
