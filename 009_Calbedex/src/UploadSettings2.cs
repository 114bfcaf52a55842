/// <summary>
/// A plain mutable holder for one drawing's upload settings: its identifying names and ids, whether
/// it is mapped, its discipline and type, and its placement as an origin with two direction
/// vectors, an elevation and a scale. Each accessor reads or writes its field directly, with no
/// checks, defaults or notifications, so callers are responsible for keeping the values consistent
/// with each other. Some values use properties and others use Get/Set method pairs, and both kinds
/// behave the same way. Nullable fields stay null until set, which tells an absent value apart from
/// zero. Strings start null, the mapped flag starts false, and the drawing type starts at its enum
/// default.
/// </summary>
internal sealed class UploadSettings2
{
	private string drawingNumber;

	private string drawingExternalId;

	private string levelExternalId;

	private string drawingName;

	private bool mapped;

	private double? originalElevation;

	/// <summary>
	/// The vectors are nullable; null marks an absent vector.
	/// </summary>
	private Vector32? origin;

	private Vector32? uVec;

	private Vector32? vVec;

	private string discipline;

	private string subDiscipline;

	private ViewCategory drawingType;

	/// <summary>
	/// Null means no scale was given, as opposed to a scale of zero.
	/// </summary>
	private double? scale;

	public string GetDrawingNumber()
	{
		return drawingNumber;
	}

	public void SetDrawingNumber(string e)
	{
		drawingNumber = e;
	}

	public string DrawingExternalId
	{
		get
		{
			return drawingExternalId;
		}
		set
		{
			drawingExternalId = value;
		}
	}

	public string LevelExternalId
	{
		get
		{
			return levelExternalId;
		}
		set
		{
			levelExternalId = value;
		}
	}

	public string DrawingName
	{
		get
		{
			return drawingName;
		}
		set
		{
			drawingName = value;
		}
	}

	public bool IsMapped()
	{
		return mapped;
	}

	public void SetMapped(bool e)
	{
		mapped = e;
	}

	public double? GetOriginalElevation()
	{
		return originalElevation;
	}

	public void SetOriginalElevation(double? e)
	{
		originalElevation = e;
	}

	public Vector32? Origin
	{
		get
		{
			return origin;
		}
		set
		{
			origin = value;
		}
	}

	public Vector32? UVec
	{
		get
		{
			return uVec;
		}
		set
		{
			uVec = value;
		}
	}

	public Vector32? VVec
	{
		get
		{
			return vVec;
		}
		set
		{
			vVec = value;
		}
	}

	public string Discipline
	{
		get
		{
			return discipline;
		}
		set
		{
			discipline = value;
		}
	}

	public string GetSubDiscipline()
	{
		return subDiscipline;
	}

	public void SetSubDiscipline(string e)
	{
		subDiscipline = e;
	}

	public ViewCategory GetDrawingType()
	{
		return drawingType;
	}

	public void SetDrawingType(ViewCategory e)
	{
		drawingType = e;
	}

	public double? GetScale()
	{
		return scale;
	}

	public void SetScale(double? e)
	{
		scale = e;
	}
}
