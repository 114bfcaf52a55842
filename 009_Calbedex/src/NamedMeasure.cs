/*
 * Checks the name, description template and width when the object is built, then writes all three
 * as attributes onto the element that the base ToXml produces. The element name comes from
 * StringTable. The description is stored exactly as given and is read back through GetUnit.
 */
using System.Xml.Linq;

internal sealed class NamedMeasure : ElementNode
{
	private readonly string sn_name;
	private readonly double sn_width;
	private string sn_description;

	public NamedMeasure(string name, string descriptionTemplate, double width)
	{
		if (string.IsNullOrWhiteSpace(name))
		{
			throw new ArgumentException($"{nameof(name)} may not be null or empty");
		}
		if (string.IsNullOrWhiteSpace(descriptionTemplate))
		{
			throw new ArgumentException($"{nameof(descriptionTemplate)} may not be null or empty");
		}
		// Rejects NaN and both infinities, so the width attribute always holds a finite number.
		// Zero and negative widths are accepted.
		if (double.IsNaN(width) || double.IsPositiveInfinity(width) || double.IsNegativeInfinity(width))
		{
			var message = string.Format("{0} may not be {1}", nameof(width), width);
			throw new ArgumentException(message);
		}

		this.sn_name = name;
		SetDescription(descriptionTemplate);
		this.sn_width = width;
	}

	public override string GetElementName()
	{
		return StringTable.Get(1874088085);
	}

	public string GetUnit()
	{
		return this.sn_description;
	}

	private void SetDescription(string descriptionTemplate)
	{
		this.sn_description = descriptionTemplate;
	}

	public override XElement ToXml()
	{
		// Adds to the base element instead of building a new one, so anything the base class
		// writes is kept.
		XElement result = base.ToXml();
		result.SetAttributeValue("name", this.sn_name);
		result.SetAttributeValue("description", this.GetUnit());
		result.SetAttributeValue("width", this.sn_width);
		return result;
	}
}
