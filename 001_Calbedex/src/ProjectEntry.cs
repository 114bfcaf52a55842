/*
 * Holds one project entry's public fields, set by either constructor; CopyFromSource can later
 * rebuild settings from a RenderSettings.
 */
using System.Runtime.Serialization;

internal sealed class ProjectEntry
{
	public string identifier;
	public string displayName;
	public string summary;
	public string location;
	public Point2D source;
	public SyncBatch format;
	public AlignmentMode kind;
	public bool isEnabled;
	public ViewBounds settings;
	[DataMember(IsRequired = false)]
	public bool isLegacy;

	/// <summary>
	/// The shorter form, which always sets isLegacy to false.
	/// </summary>
	public ProjectEntry(
		string identifier,
		string displayName,
		string summary,
		string location,
		Point2D source,
		SyncBatch format,
		AlignmentMode kind,
		bool isEnabled,
		ViewBounds settings
	)
	{
		this.identifier = identifier;
		this.displayName = displayName;
		this.summary = summary;
		this.location = location;
		this.source = source;
		this.format = format;
		this.kind = kind;
		this.isEnabled = isEnabled;
		this.settings = settings;
		this.isLegacy = false;
	}

	/// <summary>
	/// The full form, for callers that must set isLegacy themselves.
	/// </summary>
	public ProjectEntry(
		string identifier,
		string displayName,
		string summary,
		string location,
		Point2D source,
		SyncBatch format,
		AlignmentMode kind,
		bool isEnabled,
		ViewBounds settings,
		bool isLegacy
	)
	{
		this.identifier = identifier;
		this.displayName = displayName;
		this.summary = summary;
		this.location = location;
		this.source = source;
		this.format = format;
		this.kind = kind;
		this.isEnabled = isEnabled;
		this.settings = settings;
		this.isLegacy = isLegacy;
	}

	/// <summary>
	/// Replaces settings with a new ViewBounds instead of editing the old one, so any other holder
	/// of the previous object keeps its values.
	/// </summary>
	public void CopyFromSource(RenderSettings renderSettings)
	{
		settings = new ViewBounds();
		settings.MaxX = renderSettings.GetOffsetY();
		settings.IsEmpty = renderSettings.GetIsVisible();
		settings.MinY = renderSettings.GetSpacingY();
		settings.MinX = renderSettings.GetOffsetX();
		settings.IsEmpty = renderSettings.GetIsVisible();
	}
}
