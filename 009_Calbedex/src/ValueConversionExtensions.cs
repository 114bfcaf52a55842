/*
 * Extension methods that convert between Identifier2 values and long or int values, singly and
 * across nullables, lists, arrays and sequences. The list versions pass null through as null,
 * while the array and sequence versions throw on a null input.
 */
using System.Collections.Generic;
using System.Linq;

internal static class ValueConversionExtensions
{
    public static long? ToNullableLong(this Identifier2? value)
    {
        if (!value.HasValue)
        {
            return null;
        }
        // Uses the explicit cast to long, where the other methods call GetValue.
        return (long)value.GetValueOrDefault();
    }

    public static List<long> ToLongList(this List<Identifier2> values)
    {
        if (values == null)
        {
            return null;
        }
        return values.ConvertAll(value => value.GetValue());
    }

    public static long[] ToLongArray(this Identifier2[] values)
    {
        long[] result = new long[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            result[i] = values[i].GetValue();
        }
        return result;
    }

    public static long?[] ToNullableLongArray(this Identifier2?[] values)
    {
        long?[] result = new long?[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            // Null entries stay null at the same index, so the result always matches the input
            // length.
            result[i] = values[i].HasValue ? values[i].GetValueOrDefault().GetValue() : (long?)null;
        }
        return result;
    }

    public static IEnumerable<long> ToLongEnumerable(this IEnumerable<Identifier2> values)
    {
        // Select is deferred, so each Identifier2 is converted only when the result is enumerated.
        return values.Select(value => value.GetValue());
    }

    public static long ToLong(this Identifier2 value)
    {
        return value.GetValue();
    }

    public static List<Identifier2> ToValueList(this List<int> values)
    {
        if (values == null)
        {
            return null;
        }
        // Each int is first widened to long and then converted with the explicit
        // long-to-Identifier2 cast.
        return values.ConvertAll(value => (Identifier2)(long)value);
    }

    public static Identifier2[] ToValueArray(this int[] values)
    {
        return values.Select(value => (Identifier2)(long)value).ToArray();
    }

    public static List<Identifier2> ToValueList(this List<long> values)
    {
        if (values == null)
        {
            return null;
        }
        return values.ConvertAll(value => (Identifier2)value);
    }

    public static Identifier2[] ToValueArrayFromLong(this long[] values)
    {
        return values.Select(value => (Identifier2)value).ToArray();
    }
}
