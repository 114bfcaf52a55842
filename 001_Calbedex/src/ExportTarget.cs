/*
 * Holds a folder taken from the category name, a file name and a path; the constructor sets all
 * three, and the setters or the Path property can replace any of them later.
 */
using Autodesk.Revit.DB;

internal sealed class ExportTarget
{
	private string folder;

	private string fileName;

	private string path;

	public ExportTarget(string categoryName, string name, string path)
	{
		this.SetFolder(categoryName);
		this.SetFileName(name);
		this.Path = path;
	}

	public string GetFolder()
	{
		return this.folder;
	}

	public void SetFolder(string val)
	{
		this.folder = val;
	}

	public string GetFileName()
	{
		return this.fileName;
	}

	public void SetFileName(string val)
	{
		this.fileName = val;
	}

	public string Path
	{
		get
		{
			return this.path;
		}
		set
		{
			this.path = value;
		}
	}
}
