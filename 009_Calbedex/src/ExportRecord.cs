using System;

public sealed class ExportRecord
{
    private readonly Identifier _id;
    private readonly string _fileName;
    private readonly DateTime _writeTime;
    private readonly IProjectDataService _dataService;

    public ExportRecord(Identifier guid, string filename, DateTime writeTime,
               IProjectDataService dataService)
    {
        this._id = guid;
        this._fileName = filename;
        this._writeTime = writeTime;
        this._dataService = dataService;
    }

    public Identifier GetId()
    {
        return this._id;
    }

    public string GetFileName()
    {
        return this._fileName;
    }

    public string GetPath()
    {
        Result2<string> displayName = this._dataService.GetDisplayName(this.GetId());
        // This either returns the display name or fails, with a message built from the file name
        // and id.
        return displayName.RequireValueNamed(string.Format(StringTable.kjf(1874124095), this.GetFileName(), this.GetId()));
    }

    public DateTime GetWriteTime()
    {
        return this._writeTime;
    }

    public OperationResult2 GetDetails()
    {
        return this._dataService.GetDetails(this.GetId());
    }
}
