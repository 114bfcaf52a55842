/*
 * Holds grid settings for an export upload, and its AppendFields override fills GridFont and
 * GridStyleID from the context in Results whose file type is Model, using that context's display
 * name and id.
 */
using System.Collections.Generic;

internal sealed class ExportRequest : UploadItem
{
    private int? _gridStyleId;
    private string _gridFont;
    private List<string> _gridSizeStandard;
    private string _gridUnits;
    private string _gridWindowIconStyle;

    public int? GridStyleID { get => _gridStyleId; set => _gridStyleId = value; }
    public string GridFont { get => _gridFont; set => _gridFont = value; }
    public List<string> GridSizeStandard { get => _gridSizeStandard; set => _gridSizeStandard = value; }
    public string GridUnits { get => _gridUnits; set => _gridUnits = value; }
    public string GridWindowIconStyle { get => _gridWindowIconStyle; set => _gridWindowIconStyle = value; }

    protected override void AppendFields(UploadController controller, IDocumentView view, ExportReport2 report, LayoutOptions range, IToggleSettings settings)
    {
        // Picks the first context whose file type is Model, or null when none matches.
        var modelContext = Results.Contexts.Find(c => c.FileType == ViewFileType.Model);
        // With no model context, GridFont and GridStyleID keep whatever values they already held.
        if (modelContext != null)
        {
            GridFont = modelContext.GetDisplayName();
            GridStyleID = modelContext.GetId();
        }
    }
}

