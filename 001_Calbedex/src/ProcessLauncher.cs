/*
 * Decides whether the running plugin version may continue, and shows the user a dialog that
 * matches the result. ValidateVersion asks GetCurrentStatus for a status, which passes the version
 * and the cached configuration entries to EvaluateStatus. The status then picks a dialog, and when
 * the user agrees it may open a download URL through the shell.
 */
using App.Assets.Columns;

using Calbedex.Plugins.Core.Validation.VersionValidation;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal static class ProcessLauncher
{
    public static bool ValidateVersion(string downloadUrl)
    {
        var version = PluginSession.GetPluginVersion();
        return ValidateVersion(version, downloadUrl);
    }

    /// <summary>
    /// Returns true to continue and false to stop. Supported returns true with no dialog.
    /// Deprecated returns true unless the user presses OK and a URL is given. Unsupported and
    /// NoConfig always return false.
    /// </summary>
    public static bool ValidateVersion(PluginVersion version, string downloadUrl)
    {
        var versionValidation = GetCurrentStatus(version);
        switch (versionValidation.Status)
        {
            case VersionStatus.Supported:
                return true;
            case VersionStatus.Deprecated:
                string caption = ErrorCatalog.Combine(ErrorCatalog.gbj, ErrorCatalog.gbl).Render();
                string text = ErrorCatalog.gbk.Render();
                var dialogResult = StoreGateway.QueryValue(caption, text, MessageButtons.OKCancel, MessageIcon.Exclamation);
                // Example: Cancel returns true, and OK with an empty URL also returns true. OK
                // with a URL opens it and returns false, so the caller stops while the download
                // page is shown.
                if (!dialogResult.Equals(DialogResult2.OK) || string.IsNullOrEmpty(downloadUrl))
                {
                    return true;
                }
                OpenUrl(downloadUrl);
                return false;
            case VersionStatus.Unsupported:
                {
                    string caption5 = ErrorCatalog.Combine(ErrorCatalog.gcn(version), ErrorCatalog.gbl).Render();
                    string text5 = ErrorCatalog.gbm.Render();
                    var dialogResult5 = StoreGateway.QueryValue(caption5, text5, MessageButtons.OKCancel, MessageIcon.Exclamation);
                    // The download page opens only on OK with a URL, but the version is rejected
                    // either way.
                    if (dialogResult5.Equals(DialogResult2.OK) && !string.IsNullOrEmpty(downloadUrl))
                    {
                        OpenUrl(downloadUrl);
                    }
                    return false;
                }
            case VersionStatus.NoConfig:
                {
                    string text6 = ErrorCatalog.gbn.Render();
                    string caption6 = ErrorCatalog.fzq.Render();
                    StoreGateway.QueryValue(text6, caption6, MessageButtons.OK, MessageIcon.Exclamation);
                    return false;
                }
            default:
                // Supported and Deprecated are handled by their own cases above, so this
                // expression is false for any status that reaches here.
                return versionValidation.Status == VersionStatus.Supported || versionValidation.Status == VersionStatus.Deprecated;
        }
    }

    private static void OpenUrl(string url)
    {
        try
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            // UseShellExecute lets the operating system open the URL with its default handler. Any
            // exception from the launch is caught and dropped, so it cannot change the caller's
            // return value.
            ProcessStartInfo startInfo = new ProcessStartInfo(url)
            {
                UseShellExecute = true
            };
            Process.Start(startInfo);
        }
        catch
        {
        }
    }

    public static ExportServiceInfo GetCurrentStatus()
    {
        return GetCurrentStatus(PluginSession.GetPluginVersion());
    }

    public static ExportServiceInfo GetCurrentStatus(PluginVersion version)
    {
        return EvaluateStatus(version, PluginConfigCache.GetEntries());
    }

    /// <summary>
    /// An empty list gives NoConfig. The first entry whose Version equals the given one gives
    /// Deprecated if it is strict, otherwise Supported. No match gives Unsupported. Example:
    /// entries for 2.0 (not strict) and 2.1 (strict) with version 2.1 give Deprecated, and with
    /// version 3.0 give Unsupported.
    /// </summary>
    public static ExportServiceInfo EvaluateStatus(PluginVersion version, IReadOnlyList<VersionKey> entries)
    {
        if (entries.Count == 0)
        {
            return new ExportServiceInfo(VersionStatus.NoConfig);
        }
        VersionKey match = entries.FirstOrDefault((VersionKey entry) => entry.Version == version);
        if (match != null)
        {
            if (match.IsStrict)
            {
                return new ExportServiceInfo(VersionStatus.Deprecated);
            }
            return new ExportServiceInfo(VersionStatus.Supported);
        }
        return new ExportServiceInfo(VersionStatus.Unsupported);
    }
}
