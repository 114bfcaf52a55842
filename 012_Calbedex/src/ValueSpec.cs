/*
 * Value constraints: a name, options, and nullable min, max, step and default.
 */
using System.Collections.Generic;
internal sealed class ValueSpec
{
    public string Name;
    public List<string> Options;
    public double? MinValue;
    public double? MaxValue;
    public double? Step;
    public double? DefaultValue;
}
