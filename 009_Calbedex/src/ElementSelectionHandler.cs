using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;

internal sealed class ElementSelectionHandler : IValueSetter
{
    public void SetValue(string data)
    {
        SelectionFilter filter = new SelectionFilter();
        JObject json = JObject.Parse(data);
        Document document = ApplicationHost.uiApplication.ActiveUIDocument.Document;
        filter.targetValue = json[StringTable.kjf(1874167958)].Value<string>();
        long id = 0L;
        // A numeric value is treated as an element id and checked for existence; anything else
        // falls through to an IFC GUID search over instance elements.
        if (long.TryParse(filter.targetValue, out id))
        {
            if (document.GetElement(ElementIdExtensions.ToElementId(id)) == null)
            {
                TaskDialog.Show(StringTable.kjf(1874167941), string.Format(StringTable.kjf(1874167981), id), TaskDialogCommonButtons.Ok);
                return;
            }
        }
        else
        {
            using (FilteredElementCollector collector = new FilteredElementCollector(document))
            {
                // Only instance, view-independent elements are searched, so the IFC_TYPE_GUID
                // branch of MatchesNameParameter is not reached from this call.
                Element element = collector.WhereElementIsNotElementType().WhereElementIsViewIndependent().FirstOrDefault(filter.MatchesNameParameter);
                if (element != null)
                {
                    id = ElementIdExtensions.ToLong(element.Id);
                }
                else
                {
                    TaskDialog.Show(StringTable.kjf(1874167941), string.Format(StringTable.kjf(1874167931), filter.targetValue), TaskDialogCommonButtons.Ok);
                    return;
                }
            }
        }
        // Both branches end with a single valid id here; an unknown id or GUID shows a dialog and
        // returns before the selection changes.
        List<ElementId> ids = new List<ElementId>() { ElementIdExtensions.ToElementId(id) };
        ApplicationHost.uiApplication.ActiveUIDocument.Selection.SetElementIds(ids);
        // Selection is set before ShowElements so the view zooms to what is now selected.
        ApplicationHost.uiApplication.ActiveUIDocument.ShowElements(ids);
    }

    private sealed class SelectionFilter
    {
        public string targetValue;

        internal bool MatchesNameParameter(Element element)
        {
            // Type elements carry their GUID in IFC_TYPE_GUID and instances in IFC_GUID; a missing
            // parameter yields null, which never equals a parsed target string.
            BuiltInParameter parameterId = element is ElementType ? BuiltInParameter.IFC_TYPE_GUID : BuiltInParameter.IFC_GUID;
            Parameter parameter = element.get_Parameter(parameterId);
            string value = parameter == null ? null : parameter.AsString();
            return value == targetValue;
        }
    }
}

