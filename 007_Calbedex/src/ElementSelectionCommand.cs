/*
 * Selects and zooms to one model element named in a JSON request. The request value is treated as
 * an element id when it parses as a long, and otherwise matched against the IFC GUID parameter of
 * non-type, view-independent elements. An unknown id or an unmatched value shows a task dialog and
 * leaves the selection untouched. On success the single id replaces the current selection and the
 * view is moved to show that element.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;

internal sealed class ElementSelectionCommand : INameSetter
{
	private sealed class ElementNameFilter
	{
		public string ElementName;

		internal bool MatchesElementName(Element element)
		{
			// Element types keep their GUID in IFC_TYPE_GUID and other elements in IFC_GUID.
			Parameter parameter = element.get_Parameter((!(element is ElementType)) ? BuiltInParameter.IFC_GUID : BuiltInParameter.IFC_TYPE_GUID);
			// A missing parameter yields null, which only equals a null ElementName.
			return ((parameter == null) ? ((string)null) : parameter.AsString()) == ElementName;
		}
	}

	public void SetName(string json)
	{
		ElementNameFilter filter = new ElementNameFilter();
		JObject request = JObject.Parse(json);
		Document document = RevitPlugin.UiApplication.ActiveUIDocument.Document;
		filter.ElementName = request[ResourceStringLoader.LookupString(1372487235)].Value<string>();
		long elementId = 0L;
		if (long.TryParse(filter.ElementName, out elementId))
		{
			if (document.GetElement(ElementIdExtensions.ToElementId(elementId)) == null)
			{
				TaskDialog.Show(ResourceStringLoader.LookupString(1372487218), string.Format(ResourceStringLoader.LookupString(1372487210), elementId), TaskDialogCommonButtons.Ok);
				return;
			}
		}
		else
		{
			using (FilteredElementCollector collector = new FilteredElementCollector(document))
			{
				// FirstOrDefault stops at the first match, so a duplicated GUID resolves to
				// whichever element the collector yields first.
				Element match = collector.WhereElementIsNotElementType().WhereElementIsViewIndependent().FirstOrDefault(filter.MatchesElementName);
				if (match != null)
				{
					elementId = ElementIdExtensions.ToLong(match.Id);
				}
				else
				{
					TaskDialog.Show(ResourceStringLoader.LookupString(1372487218), string.Format(ResourceStringLoader.LookupString(1372484088), filter.ElementName), TaskDialogCommonButtons.Ok);
					return;
				}
			}
		}
		List<ElementId> list = new List<ElementId> { ElementIdExtensions.ToElementId(elementId) };
		RevitPlugin.UiApplication.ActiveUIDocument.Selection.SetElementIds(list);
		RevitPlugin.UiApplication.ActiveUIDocument.ShowElements(list);
	}
}
