// Stand-in for Newtonsoft.Json's internal CollectionUtils (kept internal by the package): the IndexOf extension the game calls.
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    public static class CollectionUtils
    {
        public static int IndexOf<T>(this IEnumerable<T> collection, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (T item in collection)
            {
                if (predicate(item))
                    return index;
                index++;
            }
            return -1;
        }
    }
}
