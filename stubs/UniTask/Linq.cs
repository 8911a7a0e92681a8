// Namespace holder for Cysharp.Threading.Tasks.Linq: src imports it but calls none of its operators.
namespace Cysharp.Threading.Tasks.Linq
{
    internal static class LinqNamespace
    {
    }
}
