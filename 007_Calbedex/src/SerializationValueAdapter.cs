/*
 * PrepareValue rewrites a type and value pair into plainer int, double or long forms, and
 * ConvertValue turns 0 for int? and uint? and NaN for float? and double? into null. A null double?
 * prepared as NaN thus comes back as null, and so does a real 0 for int?.
 */
using System;

public class SerializationValueAdapter : XElementSerializer
{
    public override object ConvertValue(Type type, object o)
    {
        // object.Equals compares the boxed type as well as the value, so only a boxed int 0
        // matches here, not a long or double 0.
        if (type == typeof(int?) && object.Equals(o, 0))
        {
            return null;
        }
        if (type == typeof(uint?) && object.Equals(o, 0u))
        {
            return null;
        }
        if (type == typeof(float?))
        {
            // Both float and double NaN are tested because the boxed type must match; Equals,
            // unlike ==, treats NaN as equal to NaN.
            if (object.Equals(o, float.NaN) || object.Equals(o, double.NaN))
            {
                return null;
            }
        }
        if (type == typeof(double?))
        {
            if (object.Equals(o, float.NaN) || object.Equals(o, double.NaN))
            {
                return null;
            }
        }
        return o;
    }

    public override void PrepareValue(ref Type type, ref object o)
    {
        if (type == typeof(string))
        {
            o = o ?? string.Empty;
            return;
        }
        if (type == typeof(int?))
        {
            type = typeof(int);
            // The type becomes int, and a null is replaced by a looked-up string; a non-null value
            // is kept.
            o = o ?? ResourceStringLoader.LookupString(1372567509);
            return;
        }
        if (type == typeof(float?) || type == typeof(double?))
        {
            type = typeof(double);
            o = o == null ? double.NaN : Convert.ToDouble(o);
            return;
        }
        if (type == typeof(float))
        {
            type = typeof(double);
            // A null float leaves o null, but the type is still changed to double.
            if (o != null)
            {
                o = (double)(float)o;
                return;
            }
        }
        else
        {
            if (type == typeof(DateTime?) || type == typeof(DateTime))
            {
                type = typeof(long);
                if (o == null)
                {
                    o = 0L;
                    return;
                }
                DateTime? dateTime = (DateTime?)o;
                long milliseconds = 0L;
                if (dateTime.HasValue)
                {
                    // Milliseconds since the Unix epoch, cut toward zero by the cast, so
                    // 00:00:01.5 on that day gives 1500; DateTime subtraction ignores Kind, so the
                    // clock value is counted as if UTC.
                    milliseconds = (long)dateTime.Value.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
                }
                o = milliseconds;
                return;
            }
            if (type == typeof(DateTimeOffset?) || type == typeof(DateTimeOffset))
            {
                type = typeof(long);
                if (o == null)
                {
                    o = 0L;
                    return;
                }
                DateTimeOffset? dateTimeOffset = (DateTimeOffset?)o;
                long milliseconds = 0L;
                if (dateTimeOffset.HasValue)
                {
                    // DateTimeOffset subtraction compares instants, so the offset counts; 01:00 at
                    // +01:00 on the epoch day gives 0.
                    milliseconds = (long)dateTimeOffset.Value.Subtract(new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.FromHours(0.0))).TotalMilliseconds;
                }
                o = milliseconds;
            }
        }
    }
}
