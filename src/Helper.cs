/*
 * Small shared helpers: wrapping an int into a range, cutting a string down to a length, turning a
 * bool into 0 or 1, and picking a random list element.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Helper {
    /// <summary>
    /// Wraps value into min..max (both inclusive): with 0..4, 5 gives 0 and -1 gives 4.
    /// </summary>
    public static int ClampRepeat(int value, int min, int max) {
        int range = max - min + 1;
        // C#'s % keeps the sign of the dividend, so a negative offset is moved up by one range:
        // with 0..4, -1 gives -1, then 4.
        int offset = (value - min) % range;
        return min + (offset < 0 ? offset + range : offset);
    }

    public static string ShortenTo(this string text, int maxLength) {
        if (text == null || text.Length <= maxLength) return text;
        return text.Substring(0, maxLength);
    }

    public static int ToBit(this bool value) {
        return value ? 1 : 0;
    }

    public static T GetRandom<T>(this IList<T> list) {
        return list[Random.Range(0, list.Count)];
    }
}
