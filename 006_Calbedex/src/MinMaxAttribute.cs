using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using FluentValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// AllowMultiple lets one member carry several ranges.
/// </summary>
[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = true)]
public sealed class MinMaxAttribute : Attribute
{
    private readonly object minimum;
    private readonly object maximum;

    /// <summary>
    /// Bounds are stored boxed, so a reader must unbox as long or ulong depending on the
    /// constructor used.
    /// </summary>
    public MinMaxAttribute(long min, long max)
    {
        minimum = min;
        maximum = max;
    }

    public MinMaxAttribute(ulong min, ulong max)
    {
        minimum = min;
        maximum = max;
    }

    /// <summary>
    /// The single-value forms set minimum and maximum to the same boxed value, so they mark one
    /// exact allowed value.
    /// </summary>
    public MinMaxAttribute(long value)
    {
        object boxed = value;
        maximum = boxed;
        minimum = boxed;
    }

    public MinMaxAttribute(ulong value)
    {
        object boxed = value;
        maximum = boxed;
        minimum = boxed;
    }

    public object GetMinimum()
    {
        return minimum;
    }

    public object GetMaximum()
    {
        return maximum;
    }
}
