/*
 * Upload item for a drawing file that captures three values at construction: the sheet number, the
 * drawing external id read from the file's box data, and the source model guid. The comment is
 * held separately and changes only through UpdateComment.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;

internal sealed class DrawingUploadItem : Options2
{
    private string _comment;

    public DrawingUploadItem(PluginWeb_File file) : base(file)
    {
        this.SheetNumber = file.SheetNumber;
        this.DrawingExternalId = file.BoxData.DrawingExternalId;
        this.SourceModelGuid = file.SourceModelGuid;
    }

    public string SheetNumber { get; private set; }

    public string DrawingExternalId { get; private set; }

    public string SourceModelGuid { get; private set; }

    public string GetComment()
    {
        return this._comment;
    }

    private void SetComment(string comment)
    {
        this._comment = comment;
    }

    public void UpdateComment(string comment)
    {
        this.SetComment(comment);
    }
}
