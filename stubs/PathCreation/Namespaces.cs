// Namespace marker: src imports PathCreation.Examples without using anything from it, so it holds only an empty internal class.
namespace PathCreation.Examples
{
    internal static class NamespaceMarker
    {
    }
}
