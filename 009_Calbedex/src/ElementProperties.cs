/// <summary>
/// Element options; the nullable fields mark values left unset, distinct from zero.
/// </summary>
public sealed class ElementProperties
{
	private UploadRequest placement;

	private ViewCategory anchor;

	private string code;

	private string label;

	private string description;

	private string category;

	private string group;

	private string notes;

	private bool active;

	private Vector32? minimum;

	private Vector32? maximum;

	private Vector32? target;

	private double? tolerance;

	private double? offset;

	public UploadRequest Placement
	{
		get
		{
			return placement;
		}
		set
		{
			placement = value;
		}
	}

	public ViewCategory GetAnchor()
	{
		return anchor;
	}

	public void SetAnchor(ViewCategory value)
	{
		anchor = value;
	}

	public string GetCode()
	{
		return code;
	}

	public void SetCode(string value)
	{
		code = value;
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
	}

	public string GetDescription()
	{
		return description;
	}

	public void SetDescription(string value)
	{
		description = value;
	}

	public string GetCategory()
	{
		return category;
	}

	public void SetCategory(string value)
	{
		category = value;
	}

	public string GetGroup()
	{
		return group;
	}

	public void SetGroup(string value)
	{
		group = value;
	}

	public string GetNotes()
	{
		return notes;
	}

	public void SetNotes(string value)
	{
		notes = value;
	}

	public bool IsActive()
	{
		return active;
	}

	public void SetActive(bool value)
	{
		active = value;
	}

	public Vector32? GetMinimum()
	{
		return minimum;
	}

	public void SetMinimum(Vector32? value)
	{
		minimum = value;
	}

	public Vector32? GetMaximum()
	{
		return maximum;
	}

	public void SetMaximum(Vector32? value)
	{
		maximum = value;
	}

	public Vector32? GetTarget()
	{
		return target;
	}

	public void SetTarget(Vector32? value)
	{
		target = value;
	}

	public double? GetTolerance()
	{
		return tolerance;
	}

	public void SetTolerance(double? value)
	{
		tolerance = value;
	}

	public double? GetOffset()
	{
		return offset;
	}

	public void SetOffset(double? value)
	{
		offset = value;
	}
}
