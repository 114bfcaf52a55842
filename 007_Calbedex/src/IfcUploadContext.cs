/*
 * Extends FileRecord2 with IFC values for one PluginWeb_File. The constructor copies the file's
 * IFCConfiguration, which GetIfcConfiguration returns. The display name and draft flag start as
 * null and false and change only through UpdateDisplayName and UpdateIsDraft. GetIsOverwrite and
 * SetIsOverwrite read and write the _serverConnectionOK field.
 */
#nullable enable

internal sealed class IfcUploadContext : FileRecord2
{
    private string _actualViewFileType;

    private string _actualFileVersionInfo;

    private bool _serverConnectionOK;

    private bool _updateIfcVersionInfo;

    public IfcUploadContext(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_File file)
        : base(file)
    {
        // The value is passed straight through, so a null IFCConfiguration makes
        // GetIfcConfiguration return null.
        this.setActualViewFileType(file.IFCConfiguration);
    }

    public string GetIfcConfiguration() => this._actualViewFileType;

    private void setActualViewFileType(string fileType) => this._actualViewFileType = fileType;

    public string GetDisplayName() => this._actualFileVersionInfo;

    private void setFileVersionInfo(string versionInformation) => this._actualFileVersionInfo = versionInformation;

    public bool GetIsDraft() => this._updateIfcVersionInfo;

    private void setUpdateIfcVersionChecked(bool onOff) => this._updateIfcVersionInfo = onOff;

    public bool GetIsOverwrite() => this._serverConnectionOK;

    public void SetIsOverwrite(bool onOff) => this._serverConnectionOK = onOff;

    public void UpdateDisplayName(string versionInfo) => this.setFileVersionInfo(versionInfo);

    public void UpdateIsDraft(bool onOff) => this.setUpdateIfcVersionChecked(onOff);
}
