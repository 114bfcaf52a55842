using System;
using System.Collections.Generic;
using System.Linq;

internal static class ArgumentGuards
{
    /// <summary>
    /// Logs the failure before throwing, so every guard failure appears in the log even if a caller
    /// catches it.
    /// </summary>
    public static void ThrowIfNull<T>([Checked] T value, string parameterName, string message) where T : class
    {
        if (value == null)
        {
            var argNullEx = new ArgumentNullException(parameterName, message);
            Logger.LogError(
                ResourceStringLoader.LookupString(1372525335) + parameterName +
                ResourceStringLoader.LookupString(1372525309) + message + ResourceStringLoader.LookupString(1372535064), argNullEx);
            throw argNullEx;
        }
    }

    /// <summary>
    /// Zero, negatives and a missing value all fail; the exception type is ArgumentNullException
    /// even for a value that is present.
    /// </summary>
    public static void ThrowIfNotPositive(int? value, string parameterName, string message)
    {
        if (!value.HasValue || value.Value <= 0)
        {
            var argNullEx = new ArgumentNullException(parameterName, message);
            Logger.LogError(
                ResourceStringLoader.LookupString(1372525264) + parameterName +
                ResourceStringLoader.LookupString(1372525309) + message + ResourceStringLoader.LookupString(1372535064), argNullEx);
            throw argNullEx;
        }
    }

    public static void ThrowIfNotPositive(long? value, string parameterName, string message)
    {
        if (!value.HasValue || value.Value <= 0L)
        {
            var argNullEx = new ArgumentNullException(parameterName, message);
            Logger.LogError(
                ResourceStringLoader.LookupString(1372525264) + parameterName +
                ResourceStringLoader.LookupString(1372525309) + message + ResourceStringLoader.LookupString(1372535064), argNullEx);
            throw argNullEx;
        }
    }

    /// <summary>
    /// Null and an empty sequence are treated alike. Any() enumerates the first element, so a
    /// one-shot sequence loses it for the caller.
    /// </summary>
    public static void ThrowIfEmpty<T>(IEnumerable<T> value, string parameterName, string message)
    {
        if (value == null || !value.Any())
        {
            var argNullEx = new ArgumentNullException(parameterName, ResourceStringLoader.LookupString(1372525217) + parameterName +
                                                                    ResourceStringLoader.LookupString(1372525206) + message);
            Logger.LogError(
                ResourceStringLoader.LookupString(1372525172) + parameterName +
                ResourceStringLoader.LookupString(1372525309) + message, argNullEx);
            throw argNullEx;
        }
    }

    /// <summary>
    /// Only null and "" fail; a whitespace-only string passes.
    /// </summary>
    public static void ThrowIfEmpty(string value, string parameterName, string message)
    {
        if (string.IsNullOrEmpty(value))
        {
            var argNullEx = new ArgumentNullException(parameterName, message);
            Logger.LogError(
                ResourceStringLoader.LookupString(1372525335) + parameterName +
                ResourceStringLoader.LookupString(1372525309) + message + ResourceStringLoader.LookupString(1372535064), argNullEx);
            throw argNullEx;
        }
    }
}

public sealed class AppSettings : Calbedex.Plugins.Revit.Settings
{
    private string _serverAddress;
    private string _accessToken;
    private int _maxFileBytes;
    private int _maxBatchBytes;

    /// <summary>
    /// Defaults are 10,000,000 bytes per file and 20,000,000 per batch, so a batch holds at least
    /// two files at the per-file limit.
    /// </summary>
    public AppSettings()
    {
        SetMaxFileBytes(10000000);
        SetMaxBatchBytes(20000000);
    }

    /// <summary>
    /// Returns null when the shared settings instance is of another Settings type, or has not been
    /// set.
    /// </summary>
    public static AppSettings GetInstance() => Calbedex.Plugins.Revit.Settings.Instance as AppSettings;

    public string GetServerAddress() => _serverAddress;
    public void SetServerAddress(string serverAddress) => _serverAddress = serverAddress;

    public string GetAccessToken() => _accessToken;
    public void SetAccessToken(string accessToken) => _accessToken = accessToken;

    public int GetMaxFileBytes() => _maxFileBytes;
    public void SetMaxFileBytes(int limit) => _maxFileBytes = limit;

    public int GetMaxBatchBytes() => _maxBatchBytes;
    public void SetMaxBatchBytes(int limit) => _maxBatchBytes = limit;
}
