/*
 * Selects and zooms to a Revit element named by the "_id" field of a JSON payload. A numeric id is
 * looked up directly as an element id. Any other text is matched against the IFC GUID parameter of
 * the view-independent instance elements in the active document. If no element is found, an error
 * dialog is shown and the selection is left unchanged. Otherwise the element is selected and shown
 * in the active UI document.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Newtonsoft.Json.Linq;

internal sealed class ElementSelectionHandler : ILogSink
{
    public void Write(string payload)
    {
        var payloadJson = JObject.Parse(payload);
        var uiDocument = CyneLinApp.Container.ActiveUIDocument;
        var document = uiDocument.Document;
        
        var elementId = payloadJson["_id"].Value<string>();

        long elementIdLong;
        // A value that parses as a long is treated as an element id. The element found is only
        // checked to exist.
        if (long.TryParse(elementId, out elementIdLong))
        {
            var element = document.GetElement(elementIdLong.ToElementId());
            if (element == null)
            {
                TaskDialog.Show("ERROR", $"Element with the id {elementIdLong} does not exist in the Revit document", TaskDialogCommonButtons.Ok);
                return;
            }
        }
        else
        {
            // try to find a element with the given GUID
            using (var collector = new FilteredElementCollector(document))
            {
                // The search returns the first element whose parameter text equals the whole "_id"
                // string, so duplicate GUIDs resolve to whichever element the collector yields
                // first.
                var element = collector
                    .WhereElementIsNotElementType()
                    .WhereElementIsViewIndependent()
                    .FirstOrDefault(e =>
                    {
                        var param = e
                            .get_Parameter(e is ElementType
                                ? BuiltInParameter.IFC_TYPE_GUID
                                : BuiltInParameter.IFC_GUID);
                        
                        return param?.AsString() == elementId;
                    });

                if (element != null)
                {
                    // The matched element's id replaces the unparsed text, so both branches reach
                    // the selection code with a numeric id.
                    elementIdLong = element.Id.IntegerValue;
                }
                else
                {
                    TaskDialog.Show("ERROR", $"Element with Mark {elementId} does not exist in the Revit document", TaskDialogCommonButtons.Ok);
                    return;
                }
            }
        }

        // The same one-element list feeds both the selection and the ShowElements call, so the
        // highlighted element is the one the view zooms to.
        var ids = new List<ElementId> { elementIdLong.ToElementId() };
        CyneLinApp.Container.ActiveUIDocument.Selection.SetElementIds(ids);
        CyneLinApp.Container.ActiveUIDocument.ShowElements(ids);
    }
}
