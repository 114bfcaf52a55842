using System;

/// <summary>
/// Creates errors from export error codes.
/// </summary>
internal static class ErrorFactory
{
    /// <summary>
    /// Gets an error with the matching error code.
    /// </summary>
    /// <param name="error">Error code.</param>
    /// <param name="state">State.</param>
    /// <param name="reason">Reason.</param>
    /// <param name="description">Description.</param>
    /// <returns>The error, or null if the code is unknown.</returns>
    public static ResourceBase CreateError(int error, string state, string reason, string description)
    {
        // Enum.TryParse on the decimal text also accepts any numeric value not defined in the
        // enum, so undefined codes pass here and return null from the default branch below.
        if (!Enum.TryParse(error.ToString(), out ExportErrorCode _))
        {
            return null;
        }

        // The format string gets code, state, reason and description as arguments 0 to 3 in that
        // order.
        var message = string.Format(ResourceStringLoader.LookupString(1372516783), error, state, reason, description);
        // Only these eight codes map to an error type; every other parsed code falls through to
        // null.
        switch ((ExportErrorCode)error)
        {
            case ExportErrorCode.FaultyOrNoTextureMesh:
                return new TextureMeshError(message);
            case ExportErrorCode.OutOfMemoryException:
                return new PluginConstants(message);
            case ExportErrorCode.MissingDll:
                return new ResourceHolder(message);
            case ExportErrorCode.ExportAborted:
                return new SettingsLabels(message);
            case ExportErrorCode.Timeout:
                return new UploadConstants(message);
            case ExportErrorCode.AccessViolation:
                return new ConfigKeys(message);
            case ExportErrorCode.PasswordProtection:
                return new PlaceholderElement(message);
            case ExportErrorCode.AesDescription:
                return new ElementProvider(message);

            default:
                return null;
        }
    }
}
