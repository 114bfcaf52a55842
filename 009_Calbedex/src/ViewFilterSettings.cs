using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

public sealed class ViewFilterSettings
{
	private long id;
	private List<string> names;
	private List<string> tags;

	public long GetId() { return id; }
	public void SetId(long value) { id = value; }

	public List<string> GetNames() { return names; }
	public void SetNames(List<string> value) { names = value; }

	public List<string> GetTags() { return tags; }
	public void SetTags(List<string> value) { tags = value; }
}
