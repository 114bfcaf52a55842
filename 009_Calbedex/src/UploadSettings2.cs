/// <summary>
/// Plain mutable settings holder; it enforces no rules between fields.
/// </summary>
internal sealed class UploadSettings2
{
	private string title;

	private string subtitle;

	private string description;

	private string category;

	private bool enabled;

	/// <summary>
	/// Null means not set, which differs from a value of zero.
	/// </summary>
	private double? scale;

	/// <summary>
	/// The date fields are nullable; null marks an absent date.
	/// </summary>
	private Vector32? startDate;

	private Vector32? endDate;

	private Vector32? modifiedDate;

	private string notes;

	private string path;

	private ViewCategory owner;

	/// <summary>
	/// Null means no offset was given, as opposed to an offset of zero.
	/// </summary>
	private double? offset;

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string e)
	{
		title = e;
	}

	public string Subtitle
	{
		get
		{
			return subtitle;
		}
		set
		{
			subtitle = value;
		}
	}

	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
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

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool e)
	{
		enabled = e;
	}

	public double? GetScale()
	{
		return scale;
	}

	public void SetScale(double? e)
	{
		scale = e;
	}

	public Vector32? StartDate
	{
		get
		{
			return startDate;
		}
		set
		{
			startDate = value;
		}
	}

	public Vector32? EndDate
	{
		get
		{
			return endDate;
		}
		set
		{
			endDate = value;
		}
	}

	public Vector32? ModifiedDate
	{
		get
		{
			return modifiedDate;
		}
		set
		{
			modifiedDate = value;
		}
	}

	public string Notes
	{
		get
		{
			return notes;
		}
		set
		{
			notes = value;
		}
	}

	public string GetPath()
	{
		return path;
	}

	public void SetPath(string e)
	{
		path = e;
	}

	public ViewCategory GetOwner()
	{
		return owner;
	}

	public void SetOwner(ViewCategory e)
	{
		owner = e;
	}

	public double? GetOffset()
	{
		return offset;
	}

	public void SetOffset(double? e)
	{
		offset = e;
	}
}
