/// <summary>
/// Mutable record of a document's name, raw bytes, label, path, size, index, version, category and
/// owning export options, stored as given with no checks, so the Data array is the same instance
/// the caller set. The flag alone is reached through get and set methods instead of a property.
/// </summary>
public sealed class DocumentRecord
{
	private string name;

	private byte[] data;

	private string label;

	private string path;

	private int size;

	private int index;

	private bool flag;

	private int version;

	private string category;

	private ExportOptions2 owner;

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public byte[] Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public string Path
	{
		get
		{
			return path;
		}
		set
		{
			path = value;
		}
	}

	public int Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public bool GetFlag()
	{
		return flag;
	}

	public void SetFlag(bool value)
	{
		flag = value;
	}

	public int Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	public string Category
	{
		get
		{
			return category;
		}
		set
		{
			category = value;
		}
	}

	public ExportOptions2 Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}
}
