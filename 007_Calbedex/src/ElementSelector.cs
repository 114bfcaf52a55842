/*
 * Finds elements of the active Revit document from three kinds of identifier (unique-id strings,
 * numeric ids and short-form export GUIDs), then zooms the view to them and makes them the current
 * selection. The document and UI application are captured once in the constructor, so every lookup
 * runs against the document that was active then. ShowAndSelect is the shared last step of each
 * lookup. A map from export GUID to element id is built on the first GUID lookup and kept for the
 * object's lifetime.
 */
using App.WebView;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;

public sealed class ElementSelector
{
	private readonly Document document;

	private readonly UIApplication application;

	private readonly SelectionService selectionService;

	/// <summary>
	/// Null until the first SelectElementByGuid call; after that it reflects the elements that
	/// existed at that moment.
	/// </summary>
	private Dictionary<Guid, ElementId> elementIdsByExportId;

	public ElementSelector(UIApplication uiApplication)
	{

		document = uiApplication.ActiveUIDocument.Document;
		// Passes this instance to the selection service, which ApplyFilters later hands to
		// DocumentContext.
		selectionService = new SelectionService(this);
		application = uiApplication;
	}

	public void ApplyFilters()
	{
		// Hands the selection service to DocumentContext.omf().omm with the other two arguments
		// null.
		DocumentContext.omf().omm(selectionService, null, null);
	}

	public void OpenOrSelectElements(string[] ids)
	{
		View targetView = default(View);
		// Each id is looked up as a Revit unique-id string; ids that match no element are dropped
		// rather than causing a failure.
		Element[] elements = (from id in ids.Select(delegate (string id)
		{

			return document.GetElement(id);
		})
					   where id != null
					   select id).ToArray();
		if (elements == null || !elements.Any())
		{
			// Thrown only when none of the ids resolved; the message lists all the requested ids.
			throw new Exception(string.Format(ResourceStringLoader.LookupString(1372486705), string.Join(", ", ids)));
		}

		// A single element is opened only if it is a view, and a single non-view element is
		// ignored. Two or more elements are shown and selected, whatever their type.
		if (elements.Length == 1)
		{
			if (!(elements[0] is View view))
			{
				return;
			}

			targetView = view;
			if (targetView != null)
			{
				application.ActiveUIDocument.ActiveView = targetView;
				application.ActiveUIDocument.RefreshActiveView();
			}
		}
		else
		{
			Element[] found = elements;
			ShowAndSelect((from id in found
				 select id.Id).ToList());
		}
	}

	public void SelectElementsFromIds(string[] ids)
	{
		byte failures = 0;
		string message = ResourceStringLoader.LookupString(1372486702);
		List<ElementId> found = new List<ElementId>(ids.Length);
		for (int i = 0; i < ids.Length; i++)
		{
			// Unparseable text and numbers with no matching element both go into the failure
			// message, and the remaining ids are still selected.
			if (long.TryParse(ids[i], out long unique))
			{
				ElementId id = document.GetElement(ElementIdExtensions.ToElementId(unique))?.Id;
				if (id == null)
				{
					message = message + unique.ToString() + ResourceStringLoader.LookupString(1372487667);
					failures++;
				}
				else
				{
					found.Add(id);
				}
			}
			else
			{
				message = message + ids[i].ToString() + ResourceStringLoader.LookupString(1372487667);
				failures++;
			}
		}

		// Selection happens before the dialog. For example, ids "12" and "abc" with element 12
		// present select element 12 and then report "abc".
		if (found.Any())
		{
			ShowAndSelect(found);
		}

		if (failures > 0)
		{
			TaskDialog.Show(ResourceStringLoader.LookupString(1372487674), message);
		}
	}

	public void SelectElementByGuid(string shortGuid)
	{
		if (elementIdsByExportId == null)
		{
			// ToDictionary throws if two elements share an export id.
			this.elementIdsByExportId = (from elem in new FilteredElementCollector(this.document).WhereElementIsNotElementType()
						select elem).ToDictionary(GetExportId, (Element elem) => elem.Id);
		}

		Guid key = ShortGuidCodec.ParseShortGuid(shortGuid);
		if (elementIdsByExportId.TryGetValue(key, out var value))
		{
			ShowAndSelect(value);
			return;
		}

		throw new Exception(ResourceStringLoader.LookupString(1372487655) + shortGuid);
	}

	/// <summary>
	/// Zooms to the elements before replacing the whole current selection with them.
	/// </summary>
	private void ShowAndSelect(List<ElementId> ids)
	{
		this.application.ActiveUIDocument.ShowElements(ids);
		this.application.ActiveUIDocument.Selection.SetElementIds(ids);
	}

	private void ShowAndSelect(ElementId id)
	{
		this.application.ActiveUIDocument.ShowElements(id);
		this.application.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { id });
	}

	/// <summary>
	/// Supplies the keys of the lazy map, using Revit's export id for the element in this document.
	/// </summary>
	private Guid GetExportId(Element element)
	{
		return ExportUtils.GetExportId(this.document, element.Id);
	}
}
