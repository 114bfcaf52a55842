using System;

internal sealed class OrthographicCamera : PositionedElement
{
	public double scale;

	/// <summary>
	/// Scale must be strictly positive; zero or negative throws before any field is set.
	/// </summary>
	public OrthographicCamera(OrthoBasis basis, double? offset, double scale)
		: base(basis, offset)
	{
		if (scale <= 0d)
		{
			throw new ArgumentException(StringResolver.Resolve(539598393));
		}
		this.scale = scale;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override PositionedElement.Descriptor CreateDescriptor()
	{
		return PositionedElement.Descriptor.Orthographic;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected override string GetKindName()
	{
		return StringResolver.Resolve(539598345);
	}
}
