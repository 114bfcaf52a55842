/// <summary>
/// A mutable holder for nine document fields, where FileName is a property and the rest use Get/Set
/// method pairs; no setter validates or converts its value, so null strings are stored as given.
/// </summary>
public sealed class DocumentInfo
{
	private string fileName;

	private string title;

	private string author;

	private string version;

	/// <summary>
	/// Stays DateTime.MinValue until SetCreatedAt is called.
	/// </summary>
	private System.DateTime createdAt;

	/// <summary>
	/// False until SetIsActive(true) is called.
	/// </summary>
	private bool isActive;

	private string note;

	private string owner;

	private string source;

	public string FileName
	{
		get => fileName;
		set { fileName = value; }
	}

	public string GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	public string GetAuthor()
	{
		return author;
	}

	public void SetAuthor(string value)
	{
		author = value;
	}

	public string GetVersion()
	{
		return version;
	}

	public void SetVersion(string value)
	{
		version = value;
	}

	public System.DateTime GetCreatedAt()
	{
		return createdAt;
	}

	public void SetCreatedAt(System.DateTime value)
	{
		createdAt = value;
	}

	public bool GetIsActive()
	{
		return isActive;
	}

	public void SetIsActive(bool value)
	{
		isActive = value;
	}

	public string GetNote()
	{
		return note;
	}

	public void SetNote(string value)
	{
		note = value;
	}

	public string GetOwner()
	{
		return owner;
	}

	public void SetOwner(string value)
	{
		owner = value;
	}

	public string GetSource()
	{
		return source;
	}

	public void SetSource(string value)
	{
		source = value;
	}
}
