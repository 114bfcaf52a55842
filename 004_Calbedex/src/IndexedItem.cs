/*
 * An export file item that adds its index as an attribute to the element built by the base ToXml.
 * Its tag and element names come from the string table.
 */
using System.Xml.Linq;

internal sealed class IndexedItem : ExportFileItem {
	private readonly int index;

	public IndexedItem(string filePath, int itemIndex) : base(filePath) {
		index = itemIndex;
	}

	public override string GetTagName() {
		return StringTable.Get(-1170401580);
	}

	public override string GetElementName() {
		return StringTable.Get(-1170396891);
	}

	public override XElement ToXml(Vector3 origin) {
		XElement element = base.ToXml(origin);
		element.SetAttributeValue(StringTable.Get(-1170402749), index);
		return element;
	}
}
