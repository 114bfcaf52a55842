/*
 * Decides whether the running plugin version may be used by classifying it against the known
 * version list, then prompting the user when it is outdated, unrecognised or unchecked.
 * CheckVersion produces the status. IsSupported turns that status into dialogs, an optional
 * browser launch to the given url, and a yes or no answer.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Calbedex.Plugins.Core.Validation.VersionValidation;

internal static class VersionCheck
{
    private static void OpenUrlInBrowser(string url)
    {
        try
        {
            if (string.IsNullOrEmpty(url))
                return;
            // Shell execution hands the url to the system's default handler; any launch failure is
            // swallowed, so the caller's result does not change.
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
        catch
        {
        }
    }

    public static bool IsSupported(string url)
    {
        var currentVersion = CadSessionState.GetPluginVersion();
        return IsSupported(currentVersion, url);
    }

    public static bool IsSupported(PluginVersion currentVersion, string url)
    {
        var result = CheckVersion(currentVersion);
        switch (result.GetState())
        {
            case VersionStatus.PluginVersionIsNotUpToDate:
            {
                var message = MessageFactory.CompositeFromCollection(new MessageFactory.IMessage[]
                    { MessageFactory.NewVersionAvailable, MessageFactory.DownloadQuestion }).ToLocalizedText();
                var title = MessageFactory.NewVersionTitle.ToLocalizedText();
                if (DialogServiceProxy.ShowResultDialog(message, title, DialogButtons.OKCancel, MessageBoxIcon.Exclamation)
                        .Equals(DialogOutcome.OK) && !string.IsNullOrEmpty(url))
                {
                    OpenUrlInBrowser(url);
                    // Choosing to download stops use of the outdated version; cancelling or an
                    // empty url falls through, and the outdated version is still allowed below.
                    return false;
                }

                break;
            }

            case VersionStatus.PluginWithUnsupportedVersionSchema:
            {
                var message = MessageFactory.CompositeFromCollection(new MessageFactory.IMessage[]
                    { MessageFactory.FromPluginVersion(currentVersion), MessageFactory.DownloadQuestion }).ToLocalizedText();
                var title = MessageFactory.MoreInformationTitle.ToLocalizedText();
                if (DialogServiceProxy.ShowResultDialog(message, title, DialogButtons.OKCancel, MessageBoxIcon.Exclamation)
                        .Equals(DialogOutcome.OK) && !string.IsNullOrEmpty(url))
                {
                    OpenUrlInBrowser(url);
                }

                // An unrecognised version is always refused, whether or not the user follows the
                // download link.
                return false;
            }

            case VersionStatus.MissingEntry:
            {
                var message = MessageFactory.VersionNotValidated.ToLocalizedText();
                var title = MessageFactory.ValidationErrorTitle.ToLocalizedText();
                DialogServiceProxy.ShowResultDialog(message, title, DialogButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
        }

        // Valid and a declined update are the only states reported as supported; any other state
        // returns false.
        return result.GetState() == VersionStatus.Valid ||
               result.GetState() == VersionStatus.PluginVersionIsNotUpToDate;
    }

    public static StateWrapper CheckVersion()
    {
        return CheckVersion(CadSessionState.GetPluginVersion());
    }

    public static StateWrapper CheckVersion(PluginVersion currentVersion)
    {
        return CheckVersion(currentVersion, PluginSettings2.GetItems());
    }

    public static StateWrapper CheckVersion(PluginVersion currentVersion, IReadOnlyList<PluginVersionKey> knownVersions)
    {
        // An empty list is checked first, so it yields MissingEntry even when the current version
        // is null or invalid.
        if (knownVersions.Count == 0)
            return new StateWrapper(VersionStatus.MissingEntry);

        if (currentVersion == null || !currentVersion.IsValid)
        {
            Logger.LogError(string.Format(ResourceStringLoader.LookupString(1372470436), currentVersion), null);
            return new StateWrapper(VersionStatus.PluginWithUnsupportedVersionSchema);
        }

        var match = knownVersions.FirstOrDefault(x => x.Version == currentVersion);
        if (match != null)
        {
            // A known version whose IncludeFlag is set is reported as not up to date; otherwise it
            // is valid.
            if (!match.IncludeFlag)
                return new StateWrapper(VersionStatus.Valid);
            return new StateWrapper(VersionStatus.PluginVersionIsNotUpToDate);
        }

        // A well-formed version absent from the list is treated like an unsupported schema.
        return new StateWrapper(VersionStatus.PluginWithUnsupportedVersionSchema);
    }
}
