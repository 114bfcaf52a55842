/// <summary>
/// Line element that also carries an offset distance. Both constructors leave the geometry to
/// LineElement, then set Offset and assign Elevation again. It reports the Offset kind and a type
/// name taken from StringTable.
/// </summary>
internal sealed class OffsetLine : LineElement
{
	public double Offset;

	public OffsetLine(Vector3 start, Vector3 end, Vector3 direction, double? elevation, double offset)
		: base(start, end, direction, elevation)
	{
		Offset = offset;
		Elevation = elevation;
	}

	public OffsetLine(CurveData curve, double? elevation, double offset)
		: base(curve, elevation)
	{
		Offset = offset;
		Elevation = elevation;
	}

	protected override LineElement.LineKind GetKind()
	{
		return LineElement.LineKind.Offset;
	}

	protected override string GetTypeName()
	{
		return StringTable.Get(-1170363637);
	}
}
