/*
 * Plugin node that carries a height, a count and a non-negative cover, all checked in the
 * constructor. It accepts only Component children and serializes itself as the base XML plus those
 * three attributes and each child's XML.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

internal sealed class IntervalRule : PluginNameBase
{
	private readonly int height;

	private readonly int number;

	private readonly double cover;

	public IntervalRule(string name, int height, int number, double cover)
		: base(name)
	{
		// The name must also end with a table suffix. A height or number of 0 is rejected, while a
		// cover of 0.0 is accepted.
		if (!name.EndsWith(StringTable.qlt(-1170398345)))
		{
			throw new ArgumentException(StringTable.qlt(-1170398388));
		}
		if (height < 1)
		{
			throw new ArgumentException(string.Format(StringTable.qlt(-1170398289), (object)StringTable.qlt(-1170398307), (object)height));
		}
		if (number < 1)
		{
			throw new ArgumentException(StringTable.qlt(-1170398319));
		}
		if (cover < 0.0)
		{
			throw new ArgumentException(StringTable.qlt(-1170398266));
		}
		this.height = height;
		this.number = number;
		this.cover = cover;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override string GetTagName()
	{
		return StringTable.qlt(-1170402702);
	}

	public override void AddChild(Parent other)
	{
		if (!(other is Component))
		{
			throw new InvalidCastException(string.Format(StringTable.qlt(-1170398688), (object)StringTable.qlt(-1170398699), typeof(Component), (object)other.GetType().Name));
		}
		base.AddChild(other);
	}

	public override XElement ToXml()
	{
		XElement xElement = base.ToXml();
		xElement.SetAttributeValue(StringTable.qlt(-1170402749), (object)height);
		xElement.SetAttributeValue(StringTable.qlt(-1170402729), (object)number);
		// Cover is written with a table format string under invariant culture, so the decimal
		// separator does not follow the machine's locale.
		xElement.SetAttributeValue(StringTable.qlt(-1170402649), cover.ToString(StringTable.qlt(-1170398617), CultureInfo.InvariantCulture));
		foreach (Component item in efm().Cast<Component>())
		{
			xElement.Add(item.ToXml());
		}
		return xElement;
	}
}
