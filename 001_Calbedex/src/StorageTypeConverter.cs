/*
 * Converts values between their declared .NET types and the forms an XElementSerializer stores.
 * ResolveTypeAndValue replaces null strings with empty ones, turns nullable floats and doubles
 * into double with NaN for null, and widens float to double. It turns DateTime and DateTimeOffset
 * into milliseconds since the Unix epoch, with 0 for null. RestoreNullValue reverses the
 * sentinels, turning 0 back into null for int? and uint?, and NaN into null for float? and
 * double?.
 */
using System;

public class StorageTypeConverter : XElementSerializer
{
    public override object RestoreNullValue(Type type, object value)
    {
        // Equals also compares boxed types, so only a boxed int 0 matches here, not a long 0.
        if (type == typeof(int?) && Equals(value, 0))
        {
            return null;
        }
        if (type == typeof(uint?) && Equals(value, 0u))
        {
            return null;
        }
        if (type == typeof(float?))
        {
            // Equals treats NaN as equal to itself, so a NaN boxed as either float or double is
            // recognized.
            if (Equals(value, float.NaN) || Equals(value, double.NaN))
            {
                return null;
            }
        }
        if (type == typeof(double?))
        {
            if (Equals(value, float.NaN) || Equals(value, double.NaN))
            {
                return null;
            }
        }
        return value;
    }

    public override void ResolveTypeAndValue(ref Type type, ref object value)
    {
        if (type == typeof(string))
        {
            value = value ?? string.Empty;
            return;
        }
        if (type == typeof(int?))
        {
            type = typeof(int);
            value = value ?? StringResolver.Resolve(539619734);
            return;
        }
        if (type == typeof(float?) || type == typeof(double?))
        {
            type = typeof(double);
            value = value == null ? double.NaN : Convert.ToDouble(value);
            return;
        }
        if (type == typeof(float))
        {
            type = typeof(double);
            if (value != null)
            {
                // A boxed float can only be unboxed as float, so the cast goes through float
                // before widening.
                value = (double)(float)value;
            }
            return;
        }
        if (type == typeof(DateTime?) || type == typeof(DateTime))
        {
            type = typeof(long);
            if (value == null)
            {
                value = 0L;
                return;
            }
            DateTime? date = (DateTime?)value;
            // For example, 1970-01-01 00:00:01 UTC gives 1000.
            value = date.HasValue
                ? (long)date.Value.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds
                : 0L;
            return;
        }
        if (type == typeof(DateTimeOffset?) || type == typeof(DateTimeOffset))
        {
            type = typeof(long);
            if (value == null)
            {
                value = 0L;
                return;
            }
            DateTimeOffset? offset = (DateTimeOffset?)value;
            // DateTimeOffset subtraction compares UTC instants, so 01:00 at +01:00 on 1970-01-01
            // gives 0.
            value = offset.HasValue
                ? (long)offset.Value.Subtract(new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.FromHours(0d))).TotalMilliseconds
                : 0L;
        }
    }
}
