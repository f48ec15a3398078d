/*
 * Lets callers test a List for null or no items in one call.
 */
using System.Collections.Generic;

public static class ListExtension
{
    public static bool IsNullOrEmpty<T>(this List<T> list)
    {
        return list == null || list.Count == 0;
    }
}
