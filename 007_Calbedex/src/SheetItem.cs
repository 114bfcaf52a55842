/*
 * Extends a file record built from a PluginWeb_File with its sheet number, drawing external id and
 * source model guid, all copied at construction. Only DrawingExternalId can be reassigned from
 * outside. The note starts null and changes only through UpdateNote.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class SheetItem : FileRecord2
{
    private string _sheetNumber;
    private string _drawingExternalId;
    private string _sourceModelGuid;
    private string _note;

    public SheetItem(PluginWeb_File file) : base(file)
    {
        // Sheet number and source model guid have private setters, so outside callers cannot
        // change these copies.
        SetSheetNumber(file.SheetNumber);
        DrawingExternalId = file.DrawingExternalId;
        SourceModelGuid = file.SourceModelGuid;
    }

    public string GetSheetNumber()
    {
        return _sheetNumber;
    }

    private void SetSheetNumber(string value)
    {
        _sheetNumber = value;
    }

    public string DrawingExternalId
    {
        get { return _drawingExternalId; }
        set { _drawingExternalId = value; }
    }

    public string SourceModelGuid
    {
        get { return _sourceModelGuid; }
        private set { _sourceModelGuid = value; }
    }

    public string GetNote()
    {
        return _note;
    }

    private void SetNote(string value)
    {
        _note = value;
    }

    public void UpdateNote(string value)
    {
        SetNote(value);
    }
}
