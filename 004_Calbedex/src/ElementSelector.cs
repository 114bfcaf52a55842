/*
 * Finds Revit elements from three kinds of identifier and shows and selects them in the active UI
 * document: unique ids, numeric element ids and short-form export GUIDs. A single matching view is
 * made the active view instead. The document is captured once, at construction, from the active UI
 * document. A GUID-to-element-id lookup is built on the first GUID request and reused after that.
 * The selector window is created with this instance and shown through a shared window host.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using Shell;

public sealed class ElementSelector
{
    private readonly Document document;
    private readonly UIApplication application;
    private readonly ElementSelectorWindow selectorWindow;
    /// <summary>
    /// Built once, on the first ShowElementByGuid call, and never rebuilt here, so elements added
    /// later are not in it.
    /// </summary>
    private Dictionary<Guid, ElementId> exportIdLookup;
    public ElementSelector(UIApplication uiApplication)
    {
        document = uiApplication.ActiveUIDocument.Document;
        selectorWindow = new(this);
        application = uiApplication;
    }
    public void RunDefaultExport()
    {
        WindowHost host = WindowHost.GetInstance();
        host.Show(selectorWindow, null, null);
    }
    public void ActivateOrShowElements(string[] ids)
    {
        // Lookups that miss are dropped, so the array is empty only when no id matches.
        Element[] elements = ids.Select(GetElementByUniqueId).Where(e => e != null).ToArray();
        if (elements == null || !elements.Any())
        {
            string message = "Could not find elements with one of the following ids: " + string.Join(", ", ids);
            throw new Exception(message);
        }
        // A lone view becomes the active view instead of being selected. Any other result,
        // including several views, is shown and selected.
        if (elements.Length == 1 && elements[0] is View v)
        {
            application.ActiveUIDocument.ActiveView = v;
            application.ActiveUIDocument.RefreshActiveView();
        }
        else
        {
            ShowAndSelect(elements.Select(e => e.Id).ToList());
        }
    }
    public void ShowElementsById(string[] ids)
    {
        int failedCount = 0;
        // Every failing id is appended here, so a single dialog can report all of them after the
        // valid ones are shown.
        string message = "Could not find elements with these IDs:" + Environment.NewLine;
        List<ElementId> elementIds = new(ids.Length);
        for (int i = 0; i < ids.Length; i++)
        {
            // Non-numeric ids are reported exactly as given; numeric ids that match no element are
            // reported by their parsed value.
            if (long.TryParse(ids[i], out long idValue))
            {
                Element element = document.GetElement(ElementIdCompat.Create(idValue));
                ElementId elementId = element?.Id;
                if (elementId == null)
                {
                    message += idValue + Environment.NewLine;
                    failedCount++;
                }
                else
                {
                    elementIds.Add(elementId);
                }
            }
            else
            {
                message += ids[i] + Environment.NewLine;
                failedCount++;
            }
        }
        // Valid ids are shown even when others failed, and the error dialog comes after that.
        if (elementIds.Any())
        {
            ShowAndSelect(elementIds);
        }
        if (failedCount > 0)
        {
            TaskDialog.Show("Calbedex Revit Plugin Error", message);
        }
    }
    public void ShowElementByGuid(string guidExportId)
    {
        if (exportIdLookup == null)
        {
            // The lookup covers only non-type elements; if two elements share an export id,
            // ToDictionary throws.
            exportIdLookup = new FilteredElementCollector(document).WhereElementIsNotElementType().ToDictionary(GetExportId, e => e.Id);
        }
        Guid exportId = ShortGuid.Parse(guidExportId);
        if (exportIdLookup.TryGetValue(exportId, out ElementId elementId))
        {
            ShowAndSelect(elementId);
        }
        else
        {
            throw new Exception("Could not find an element with ID: " + guidExportId);
        }
    }
    private void ShowAndSelect(List<ElementId> elementIds)
    {
        application.ActiveUIDocument.ShowElements(elementIds);
        application.ActiveUIDocument.Selection.SetElementIds(elementIds);
    }
    private void ShowAndSelect(ElementId elementId)
    {
        application.ActiveUIDocument.ShowElements(elementId);
        // SetElementIds takes a collection, so the single id is wrapped in a one-item list.
        application.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { elementId });
    }
    private Element GetElementByUniqueId(string uniqueId)
    {
        return document.GetElement(uniqueId);
    }
    private Guid GetExportId(Element e)
    {
        return ExportUtils.GetExportId(document, e.Id);
    }
}
