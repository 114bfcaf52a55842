/// <summary>
/// Filter with a pattern, a list of values, and optional minimum and maximum bounds for values and
/// for extents.
/// </summary>
internal sealed class RangeFilter {
	public string Pattern;
	public System.Collections.Generic.List<string> Values;
	public System.Nullable<double> MinValue;
	public System.Nullable<double> MaxValue;
	public System.Nullable<double> MinExtent;
	public System.Nullable<double> MaxExtent;
}
