/*
 * Extends a plugin file record with the sheet number, drawing external id and source model Guid
 * copied from the web file at construction. It also holds a last message that callers can replace.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class SheetRecord : PluginFileBase
{
    private string _sheetNumber;
    private string _drawingExternalId;
    private string _sourceModelGuid;
    private string _message;

    public SheetRecord(PluginWeb_File file)
        : base(file)
    {
        SheetNumber = file.SheetNumber;
        // BoxData is dereferenced here, so a file whose BoxData is null makes construction throw a
        // NullReferenceException.
        DrawingExternalId = file.BoxData.DrawingExternalId;
        SourceModelGuid = file.SourceModelGuid;
    }

    public string SheetNumber
    {
        get
        {
            return _sheetNumber;
        }

        private set
        {
            _sheetNumber = value;
        }
    }

    public string DrawingExternalId
    {
        get
        {
            return _drawingExternalId;
        }

        private set
        {
            _drawingExternalId = value;
        }
    }

    public string SourceModelGuid
    {
        get
        {
            return _sourceModelGuid;
        }

        private set
        {
            _sourceModelGuid = value;
        }
    }

    /// <summary>
    /// Returns null until UpdateMessage is first called. Each later call replaces the stored
    /// message rather than appending to it.
    /// </summary>
    public string GetLastMessage()
    {
        return _message;
    }

    private void SetMessage(string message)
    {
        _message = message;
    }

    public void UpdateMessage(string message)
    {
        SetMessage(message);
    }
}
