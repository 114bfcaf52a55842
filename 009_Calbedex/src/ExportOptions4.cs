using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

public sealed class ExportOptions4
{
	private long startOffset;
	private long endOffset;
	private string format;
	private string author;
	private string outputPath;

	public long GetStartOffset() { return startOffset; }
	public void SetStartOffset(long value) { startOffset = value; }

	public long GetEndOffset() { return endOffset; }
	public void SetEndOffset(long value) { endOffset = value; }

	public string GetFormat() { return format; }
	public void SetFormat(string value) { format = value; }

	public string GetAuthor() { return author; }
	public void SetAuthor(string value) { author = value; }

	public string GetOutputPath() { return outputPath; }
	public void SetOutputPath(string value) { outputPath = value; }
}
