using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public static class ArraysExtensions
{
    public static T PeekRandom<T>(this List<T> list)
    {
        if (list.IsNullOrEmpty()) return default(T);
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T PeekRandom<T>(this T[] list)
    {
        if (list == null || list.Length == 0) return default(T);
        return list[UnityEngine.Random.Range(0, list.Length)];
    }

    public static T PopRandomItem<T>(this List<T> list)
    {
        var result = list.PeekRandom<T>();
        list.Remove(result);
        return result;
    }

    public static bool IsNullOrEmpty<T>(this List<T> list)
    {
        return list == null || list.Count == 0;
    }

    public static T PeekRandom<T>(this IEnumerable<T> collection)
    {
       return collection.ElementAtOrDefault(UnityEngine.Random.Range(0, collection.Count()));
    }
}
