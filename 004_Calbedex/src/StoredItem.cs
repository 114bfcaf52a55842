/*
 * An abstract base for stored file or folder items that turns them into XML elements. ToXml names
 * the element by the subclass tag, ToXmlWithType by the type name, and ToXmlWithValue by the kind.
 * For a directory, the path attribute gets a fixed string and the folder's own name goes in a
 * separate attribute. For a file, the full path is written.
 */
using System.IO;
using System.Xml.Linq;

public abstract class StoredItem {
	public string FilePath;

	public bool IsDirectory;

	private readonly string kind;

	private readonly string typeName;

	public abstract string GetTagName();

	protected StoredItem(string filePath) {
		FilePath = filePath;
	}

	public virtual string GetKind() {
		return kind;
	}

	public virtual string GetTypeName() {
		return typeName;
	}

	public virtual XElement ToXml(Vector3 origin) {
		XElement element = new XElement(GetTagName());
		element.SetAttributeValue(StringTable.Get(-1170402368), IsDirectory ? StringTable.Get(-1170402351) : FilePath);
		if (IsDirectory) {
			element.SetAttributeValue(StringTable.Get(-1170402756), Path.GetFileName(FilePath));
		}

		return element;
	}

	public virtual XElement ToXmlWithType(Vector3 origin) {
		XElement element = new XElement(GetTypeName());
		element.SetAttributeValue(StringTable.Get(-1170402368), IsDirectory ? StringTable.Get(-1170402351) : FilePath);
		// The name attribute is left out when the type name equals one particular string-table
		// value.
		if (IsDirectory && GetTypeName() != StringTable.Get(-1170402811)) {
			element.SetAttributeValue(StringTable.Get(-1170402756), Path.GetFileName(FilePath));
		}

		return element;
	}

	public virtual XElement ToXmlWithValue(string value) {
		XElement element = new XElement(GetKind());
		// Only the file name is written, never the full path, whether or not IsDirectory is set.
		element.SetAttributeValue(StringTable.Get(-1170402794), Path.GetFileName(FilePath));
		element.SetAttributeValue(StringTable.Get(-1170402709), value);
		return element;
	}
}
