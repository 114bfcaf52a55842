using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using EntryDialogs;
public sealed class ElementSelector
{
    private readonly Document _document;

    private readonly UIApplication _uiApplication;

    private readonly DataEntryDialog _dialog;

    private Dictionary<Guid, ElementId> _elementsByExportId;

    public ElementSelector(UIApplication uiApplication)
    {
        _document = uiApplication.ActiveUIDocument.Document;
        // The dialog gets this selector, so it can call back into it.
        _dialog = new DataEntryDialog(this);
        _uiApplication = uiApplication;
    }

    public void ClearElementFilters()
    {
        WindowManager host = WindowManager.GetInstance();
        host.Show(_dialog, null, null);
    }

    public void ActivateOrShow(string[] uniqueIds)
    {
        Element[] elements = uniqueIds.Select(GetElement).Where(element => element != null).ToArray();
        if (elements == null || !elements.Any())
        {
            throw new Exception(StringTable.Get(1874168491) + uniqueIds);
        }
        // A single view is made the active view and refreshed. Several elements are shown and
        // selected instead.
        if (elements.Length == 1)
        {
            Autodesk.Revit.DB.View view = elements[0] as Autodesk.Revit.DB.View;
            if (view != null)
            {
                _uiApplication.ActiveUIDocument.ActiveView = view;
                _uiApplication.ActiveUIDocument.RefreshActiveView();
                return;
            }
        }
        else
        {
            ShowAndSelect(elements.Select(element => element.Id).ToList());
        }
    }

    public void SelectByIds(string[] ids)
    {
        byte missingCount = 0;
        string message = StringTable.Get(1874168403);
        List<ElementId> elementIds = new List<ElementId>(ids.Length);
        for (int i = 0; i < ids.Length; i++)
        {
            long id;
            // Ids that do not parse as numbers and numeric ids with no element are both added to
            // one message. The ids that were found are still shown and selected.
            if (long.TryParse(ids[i], out id))
            {
                ElementId elementId = _document.GetElement(ElementIdExtensions.ToElementId(id))?.Id;
                if (elementId == null)
                {
                    message = message + id + StringTable.Get(1874168432);
                    missingCount++;
                }
                else
                {
                    elementIds.Add(elementId);
                }
            }
            else
            {
                message = message + ids[i] + StringTable.Get(1874168432);
                missingCount++;
            }
        }
        // ShowAndSelect is skipped when nothing resolved.
        if (elementIds.Any())
        {
            ShowAndSelect(elementIds);
        }
        // The dialog appears only when at least one id failed.
        if (missingCount > 0)
        {
            TaskDialog.Show(StringTable.Get(1874168423), message);
        }
    }

    public void SelectByGuid(string shortGuid)
    {
        // The export-id map is built once per selector on first use and then reused. Elements
        // created after that are not found until a new ElementSelector exists.
        if (_elementsByExportId == null)
        {
            // Element types are excluded, so only instance elements can be matched by export id.
            FilteredElementCollector collector = new FilteredElementCollector(_document).WhereElementIsNotElementType();
            _elementsByExportId = collector.ToDictionary(GetExportId, element => element.Id);
        }
        // The short form is turned back into a full Guid so it can be looked up against
        // ExportUtils ids.
        Guid guid = ShortGuid.ParseShortGuid(shortGuid);
        ElementId elementId;
        if (_elementsByExportId.TryGetValue(guid, out elementId))
        {
            ShowAndSelect(elementId);
            return;
        }
        throw new Exception(StringTable.Get(1874168348) + shortGuid);
    }

    private void ShowAndSelect(List<ElementId> elementIds)
    {
        // The view is brought to the elements before the selection is replaced, so the new
        // selection is visible.
        _uiApplication.ActiveUIDocument.ShowElements(elementIds);
        _uiApplication.ActiveUIDocument.Selection.SetElementIds(elementIds);
    }

    private void ShowAndSelect(ElementId elementId)
    {
        _uiApplication.ActiveUIDocument.ShowElements(elementId);
        // SetElementIds replaces the current selection rather than adding to it.
        _uiApplication.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { elementId });
    }

    /// <summary>
    /// Lookup is by unique id string. An id with no element yields null in the array.
    /// </summary>
    private Element GetElement(string uniqueId)
    {
        return _document.GetElement(uniqueId);
    }

    private Guid GetExportId(Element element)
    {
        return ExportUtils.GetExportId(_document, element.Id);
    }
}
