/// <summary>
/// Status of a page call's result, sent back beside the value.
/// </summary>
internal enum ResponseStatus
{
    Ok,
    MethodNotFound,
    MissingParameter,
    ConversionError,
    Error,
}
