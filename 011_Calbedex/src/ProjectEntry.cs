/*
 * Project entry with a code, tags, and nullable minimum, maximum, tolerance and step values.
 */
using System.Collections.Generic;

internal sealed class ProjectEntry
{
    public string Code;
    public List<string> Tags;
    public double? MinValue;
    public double? MaxValue;
    public double? Tolerance;
    public double? Step;
}
