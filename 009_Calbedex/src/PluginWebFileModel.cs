using Calbedex.Plugins.Core.Upload.RPC.Models;

/// <summary>
/// Wraps an uploaded file and takes its IFC configuration from the source file only at construction
/// time.
/// </summary>
internal sealed class PluginWebFileModel : UploadedFileBase
{
    /// <summary>
    /// Later changes to the source file's configuration do not reach this copy.
    /// </summary>
    private string _ifcConfiguration;
    private string _fileGuid;
    private bool _isProcessed;
    private bool _isSelected;

    public PluginWebFileModel(PluginWeb_File M3DProperties) : base(M3DProperties)
    {
        SetIfcConfiguration(M3DProperties.IFCConfiguration);
    }

    public string GetIfcConfiguration()
    {
        return _ifcConfiguration;
    }

    private void SetIfcConfiguration(string ifcConfiguration)
    {
        _ifcConfiguration = ifcConfiguration;
    }

    public string GetFileGuid()
    {
        return _fileGuid;
    }

    private void SetFileGuid(string fileGuid)
    {
        _fileGuid = fileGuid;
    }

    public bool GetIsProcessed()
    {
        return _isProcessed;
    }

    private void SetIsProcessed(bool isProcessed)
    {
        _isProcessed = isProcessed;
    }

    public bool GetIsSelected()
    {
        return _isSelected;
    }

    public void SetIsSelected(bool isSelected)
    {
        _isSelected = isSelected;
    }

    /// <summary>
    /// GUID and processed flag change only through these Update methods, because their setters are
    /// private.
    /// </summary>
    public void UpdateFileGuid(string fileGuid)
    {
        SetFileGuid(fileGuid);
    }

    public void UpdateIsProcessed(bool R)
    {
        SetIsProcessed(R);
    }
}
