/*
 * An anchored operation of the positive-value kind that carries a minimum value, which must be
 * above zero.
 */
using System;

internal sealed class PositiveValueItem : AnchoredOperation
{
	public double MinimumValue;

	public PositiveValueItem(CoordinateFrame min, double? height, double minimumValue) : base(min, height)
	{
		// Zero is rejected as well: 0.0 throws and 0.001 is kept. The height may be null.
		if (minimumValue <= 0.0)
		{
			throw new ArgumentException(ResourceStringLoader.LookupString(1372526634));
		}
		MinimumValue = minimumValue;
	}

	protected override AnchoredOperation.ItemKind GetOperationKind()
	{
		return AnchoredOperation.ItemKind.PositiveValue;
	}

	protected override string GetOperationName()
	{
		return ResourceStringLoader.LookupString(1372527610);
	}
}
