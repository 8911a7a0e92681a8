// Working replacement for Visual Scripting's LinqUtility: NotNull skips null items, as src calls it.
using System.Collections.Generic;
using System.Linq;

namespace Unity.VisualScripting
{
    public static class LinqUtility
    {
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> enumerable)
        {
            return enumerable.Where(item => item != null);
        }
    }
}
