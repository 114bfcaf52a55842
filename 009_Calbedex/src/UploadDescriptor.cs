/// <summary>
/// Mutable holder for one upload item. Only Enabled is reached through methods instead of a
/// property.
/// </summary>
internal sealed class UploadDescriptor
{
	private string fileName;

	/// <summary>
	/// The array is stored as given, so changes made by the caller to it show up here.
	/// </summary>
	private byte[] data;

	private string contentType;

	private string label;

	private int width;

	private int height;

	private bool enabled;

	private int order;

	private string tag;

	/// <summary>
	/// Links back to the settings object this item belongs to.
	/// </summary>
	private UploadSettings2 owner;

	public string FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			fileName = value;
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

	public string ContentType
	{
		get
		{
			return contentType;
		}
		set
		{
			contentType = value;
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

	public int Width
	{
		get
		{
			return width;
		}
		set
		{
			width = value;
		}
	}

	public int Height
	{
		get
		{
			return height;
		}
		set
		{
			height = value;
		}
	}

	public bool IsEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	public int Order
	{
		get
		{
			return order;
		}
		set
		{
			order = value;
		}
	}

	public string Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	public UploadSettings2 Owner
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
