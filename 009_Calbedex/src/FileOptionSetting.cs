/// <summary>
/// An OperationResult that also carries an existing ParameterFileInfo.
/// </summary>
internal sealed class FileOptionSetting : OperationResult
{
    public ParameterFileInfo ExistingFile { get; set; }
}
