/*
 * Builds a snapshot of the current sheet export for an upload item. The constructor reads the
 * handler's export context once and requires its tgw record. It copies the context's settings into
 * a FileExportSettings and the record's fields into a SheetProperties. RefreshExportInfo later
 * re-reads only tit. ExportFilter holds an index range and an entry list.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

internal sealed class SheetExportItem2 : SessionInfo
{
    private readonly SheetProperties properties;

    public SheetExportItem2(DrawingUploadItem item, Context context, string fileName) : base(item, context)
    {
        // Every value below is read from this one context object during construction.
        ExportContext2 exportContext = GetHandler().img();
        // Guards tgw because every SheetProperties value set below is read from it.
        ArgumentGuard.RequireNotNull<DrawingRecord>(exportContext.tgw, StringResolver.ResolveString(-1736845009), StringResolver.ResolveString(-1736844995));
        FileExportSettings settings = new FileExportSettings()
        {
            tit = exportContext.tgv,
            FileName = fileName,
            tiu = exportContext.tgo
        };
        settings.kkh(exportContext.tgq);
        settings.kkj(exportContext.tgr);
        settings.kkl(exportContext.tgp);
        SheetProperties sheetProperties = new SheetProperties()
        {
            tgk = settings
        };
        sheetProperties.SetSite(exportContext.tgw.doa());
        sheetProperties.SetReference(exportContext.tgw.Name);
        sheetProperties.SetTitle(exportContext.tgw.dnp());
        sheetProperties.SetCode(exportContext.tgw.tei);
        sheetProperties.SetNotes(exportContext.tgw.tej);
        sheetProperties.Discipline = exportContext.tgw.Discipline;
        sheetProperties.SubDiscipline = exportContext.tgw.SubDiscipline;
        sheetProperties.SetIsFiltered(exportContext.tgw.dnt());
        sheetProperties.SetFromDate(exportContext.tgw.tek);
        sheetProperties.SetToDate(exportContext.tgw.tel);
        sheetProperties.SetModifiedDate(exportContext.tgw.tem);
        sheetProperties.SetMinArea(exportContext.tgw.dnv());
        sheetProperties.SetMaxArea(exportContext.tgw.dod());
        // Assigned last, so Properties only ever exposes the fully populated object.
        this.properties = sheetProperties;
    }

    public SheetProperties Properties => this.properties;

    /// <summary>
    /// Only tit follows the handler's current context; all other values keep what the constructor
    /// read.
    /// </summary>
    public void RefreshExportInfo()
    {
        ArgumentGuard.RequireNotNull<FileExportSettings>(this.Properties.tgk, StringResolver.ResolveString(-1736844957), StringResolver.ResolveString(-1736844980));
        this.Properties.tgk.tit = GetHandler().img().tgv;
    }
}

internal sealed class ExportFilter : OptionsBase
{
    /// <summary>
    /// Both bounds are stored as given, with nothing checking that MinIndex is not above MaxIndex.
    /// </summary>
    private int minIndex;
    private int maxIndex;
    /// <summary>
    /// Stays null until SetItems runs; GetItems returns this same list reference.
    /// </summary>
    private List<ExportEntry2> items;

    public int MinIndex
    {
        get => minIndex;
        set => minIndex = value;
    }

    public int MaxIndex
    {
        get => maxIndex;
        set => maxIndex = value;
    }

    public List<ExportEntry2> GetItems() => items;

    public void SetItems(List<ExportEntry2> value) => items = value;
}
