/// <summary>
/// Holds drawing metadata for one element: an upload request, a view category, the drawing name,
/// number and external id, the level external id, discipline and sub-discipline, a mapped flag, an
/// origin with U and V vectors, an original elevation and a scale. Every accessor stores or returns
/// its field directly, with no checks or conversions.
/// </summary>
public sealed class ElementProperties
{
	private UploadRequest uploadInfo;

	private ViewCategory drawingType;

	private string drawingName;

	private string drawingNumber;

	private string drawingExternalId;

	private string levelExternalId;

	private string discipline;

	private string subDiscipline;

	/// <summary>
	/// False until SetMapped is called.
	/// </summary>
	private bool mapped;

	/// <summary>
	/// The origin and the U and V vectors stay null until set, so readers must handle null.
	/// </summary>
	private Vector32? origin;

	private Vector32? uVec;

	private Vector32? vVec;

	/// <summary>
	/// Elevation and scale are null until set, which is distinct from a value of zero.
	/// </summary>
	private double? originalElevation;

	private double? scale;

	public UploadRequest UploadInfo
	{
		get
		{
			return uploadInfo;
		}
		set
		{
			uploadInfo = value;
		}
	}

	public ViewCategory GetDrawingType()
	{
		return drawingType;
	}

	public void SetDrawingType(ViewCategory value)
	{
		drawingType = value;
	}

	public string GetDrawingName()
	{
		return drawingName;
	}

	public void SetDrawingName(string value)
	{
		drawingName = value;
	}

	public string GetDrawingNumber()
	{
		return drawingNumber;
	}

	public void SetDrawingNumber(string value)
	{
		drawingNumber = value;
	}

	public string GetDrawingExternalId()
	{
		return drawingExternalId;
	}

	public void SetDrawingExternalId(string value)
	{
		drawingExternalId = value;
	}

	public string GetLevelExternalId()
	{
		return levelExternalId;
	}

	public void SetLevelExternalId(string value)
	{
		levelExternalId = value;
	}

	public string GetDiscipline()
	{
		return discipline;
	}

	public void SetDiscipline(string value)
	{
		discipline = value;
	}

	public string GetSubDiscipline()
	{
		return subDiscipline;
	}

	public void SetSubDiscipline(string value)
	{
		subDiscipline = value;
	}

	public bool IsMapped()
	{
		return mapped;
	}

	public void SetMapped(bool value)
	{
		mapped = value;
	}

	public Vector32? GetOrigin()
	{
		return origin;
	}

	public void SetOrigin(Vector32? value)
	{
		origin = value;
	}

	public Vector32? GetUVec()
	{
		return uVec;
	}

	public void SetUVec(Vector32? value)
	{
		uVec = value;
	}

	public Vector32? GetVVec()
	{
		return vVec;
	}

	public void SetVVec(Vector32? value)
	{
		vVec = value;
	}

	public double? GetOriginalElevation()
	{
		return originalElevation;
	}

	public void SetOriginalElevation(double? value)
	{
		originalElevation = value;
	}

	public double? GetScale()
	{
		return scale;
	}

	public void SetScale(double? value)
	{
		scale = value;
	}
}
