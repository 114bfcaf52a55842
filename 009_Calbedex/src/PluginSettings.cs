using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Element = Autodesk.Revit.DB.Element;

internal sealed class PluginSettings : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
	private string name;
	private string description;

	public string GetName() { return name; }
	public void SetName(string value) { name = value; }

	public string GetDescription() { return description; }
	public void SetDescription(string value) { description = value; }
}
