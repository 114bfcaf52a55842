/// <summary>
/// Carries the data for one upload as mutable fields with no validation: an external file id, the
/// raw bytes, geometry selection and bounding volume strings, size and count figures, a slot GUID
/// and the owning UploadSettings2. Every setter stores its value as given, so the byte array stays
/// shared with whoever assigned it. The enabled flag is read and set through an IsEnabled and
/// SetEnabled pair rather than a property.
/// </summary>
internal sealed class UploadDescriptor
{
	private string fileExternalId;

	private byte[] data;

	private string geometrySelection;

	private string boundingVolume;

	private int width;

	private int polygonCount;

	private bool enabled;

	private int elementCount;

	private string uploadSlotGuid;

	private UploadSettings2 owner;

	public string FileExternalId
	{
		get
		{
			return fileExternalId;
		}
		set
		{
			fileExternalId = value;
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

	public string GeometrySelection
	{
		get
		{
			return geometrySelection;
		}
		set
		{
			geometrySelection = value;
		}
	}

	public string BoundingVolume
	{
		get
		{
			return boundingVolume;
		}
		set
		{
			boundingVolume = value;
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

	public int PolygonCount
	{
		get
		{
			return polygonCount;
		}
		set
		{
			polygonCount = value;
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

	public int ElementCount
	{
		get
		{
			return elementCount;
		}
		set
		{
			elementCount = value;
		}
	}

	public string UploadSlotGuid
	{
		get
		{
			return uploadSlotGuid;
		}
		set
		{
			uploadSlotGuid = value;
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
