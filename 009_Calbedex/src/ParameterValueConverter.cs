/*
 * Converts values for an XML serializer in both directions. MapValue reads back sentinels: 0
 * becomes null for nullable integers, and NaN becomes null for nullable floats. PrepareValue
 * rewrites both the type and the value before writing. A null float or double is written as NaN,
 * which MapValue later turns back into null. Dates become long counts of milliseconds since the
 * Unix epoch.
 */
using System;

/// <summary>
/// Maps sentinel values to nulls when reading and nulls and dates to plain values when writing.
/// </summary>
public class ParameterValueConverter : XmlDataSerializer
{
    /// <summary>
    /// Returns null for zero nullable integers and for NaN nullable floating point values.
    /// </summary>
    public override object MapValue(Type e, object o)
    {
        // Equals compares the boxed value, so only a boxed int 0 matches here; a long 0 would not.
        if (e == typeof(int?) && Equals(o, 0))
        {
            return null;
        }

        if (e == typeof(uint?) && Equals(o, 0u))
        {
            return (uint?)null;
        }

        if (e == typeof(float?))
        {
            // Equals treats NaN as equal to NaN, unlike ==, so this test can actually match.
            if (Equals(o, float.NaN) || Equals(o, double.NaN))
            {
                return (float?)null;
            }
        }

        if (e == typeof(double?))
        {
            if (Equals(o, float.NaN) || Equals(o, double.NaN))
            {
                return (double?)null;
            }
        }

        return o;
    }

    /// <summary>
    /// Replaces nullable and date types by plain types and fills in values for nulls.
    /// </summary>
    public override void PrepareValue(ref Type e, ref object o)
    {
        if (e == typeof(string))
        {
            // A null string is written as empty text.
            o = o ?? string.Empty;
            return;
        }

        if (e == typeof(int?))
        {
            e = typeof(int);
            o = o ?? StringTable.kjf(1874084245);
            return;
        }

        if (e == typeof(float?) || e == typeof(double?))
        {
            e = typeof(double);
            // A null value becomes NaN, the sentinel MapValue reads back as null.
            o = o == null ? double.NaN : Convert.ToDouble(o);
            return;
        }

        if (e == typeof(float))
        {
            e = typeof(double);
            if (o != null)
            {
                // The boxed float must be unboxed as float before widening, because unboxing it
                // straight to double throws.
                o = (double)(float)o;
            }

            return;
        }

        if (e == typeof(DateTime?) || e == typeof(DateTime))
        {
            e = typeof(long);
            if (o == null)
            {
                o = 0L;
                return;
            }

            DateTime? utcTime = e == typeof(DateTime?) ? (DateTime?)o : (DateTime)o;
            long unixTimeSeconds = 0L;
            if (utcTime.HasValue)
            {
                DateTime utcDate = utcTime.Value;
                TimeSpan ts = utcDate.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
                // The result holds milliseconds since the epoch. For example, 1970-01-01 00:00:01
                // UTC gives 1000.
                unixTimeSeconds = (long)ts.TotalMilliseconds;
            }

            o = unixTimeSeconds;
            return;
        }

        if (e == typeof(DateTimeOffset?) || e == typeof(DateTimeOffset))
        {
            e = typeof(long);
            if (o == null)
            {
                o = 0L;
                return;
            }

            DateTimeOffset? offsetTime = e == typeof(DateTimeOffset?) ? (DateTimeOffset?)o : (DateTimeOffset)o;
            long timeInMs = 0;
            if (offsetTime.HasValue)
            {
                DateTimeOffset legacyOffset = offsetTime.Value;
                // Subtracting DateTimeOffsets compares UTC instants. For example, 01:00 at +01:00
                // on 1 January 1970 gives 0.
                TimeSpan ts = legacyOffset.Subtract(new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.FromHours(0)));
                timeInMs = (long)ts.TotalMilliseconds;
            }

            o = timeInMs;
        }
    }
}
