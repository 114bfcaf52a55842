/*
 * Checks the running plugin version against rules read from ConfigCache, and tells the user the
 * outcome through message boxes. CheckPluginVersion reads the session version and passes it to
 * ValidatePluginVersion. That method gets a state from EvaluateVersionRules and then shows the
 * matching dialog, which may open the given URL. The result is true only when the plugin may go on
 * running.
 */
using Calbedex.Plugins.Core.Validation.VersionValidation;

using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

internal static class PluginVersionValidator
{
    #region private static methods

    /// <summary>
    /// Starting the process fails silently: any exception is swallowed, and an empty or null URL is
    /// ignored.
    /// </summary>
    private static void OpenUrl(string url)
    {
        try
        {
            if (!string.IsNullOrEmpty(url))
            {
                // UseShellExecute lets the operating system open the URL with its default handler.
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
        }
        catch
        {
        }
    }
    #endregion

    #region public static methods

    public static bool CheckPluginVersion(string url)
    {
        return ValidatePluginVersion(CadSession.GetPluginVersion(), url);
    }

    public static bool ValidatePluginVersion(PluginVersion version, string url)
    {
        StateHolder state = ResolveValidationRules(version);

        switch (state.GetState())
        {
            // When the user accepts and a URL is given, the update page opens and false stops the
            // caller. Otherwise this case returns true, because the state is UpdateRecommended.
            case StateKind.UpdateRecommended:
                {
                    string message = MessageCatalog.CreateFromMessagesParams(new MessageCatalog.IMessage[] { MessageCatalog.MessageTemplate086, MessageCatalog.MessageTemplate088 }).Render();
                    string caption = MessageCatalog.MessageTemplate087.Render();

                    if (MessageBoxService.QueryResult(message, caption, MessageButtons.OKCancel, MessageIcon.Exclamation).Equals(DialogChoice.OK) && !string.IsNullOrEmpty(url))
                    {
                        OpenUrl(url);
                        return false;
                    }

                    return state.GetState() == StateKind.Supported || state.GetState() == StateKind.UpdateRecommended;
                }
            // An unsupported version always returns false, whether or not the user opens the URL.
            case StateKind.Unsupported:
                {
                    string message = MessageCatalog.CreateFromMessagesParams(new MessageCatalog.IMessage[] { MessageCatalog.CreateFromPluginVersion(version), MessageCatalog.MessageTemplate088 }).Render();
                    string caption = MessageCatalog.MessageTemplate089.Render();

                    if (MessageBoxService.QueryResult(message, caption, MessageButtons.OKCancel, MessageIcon.Exclamation).Equals(DialogChoice.OK) && !string.IsNullOrEmpty(url))
                    {
                        OpenUrl(url);
                    }

                    return false;
                }
            // With no rules available, an OK-only box is shown and the check fails.
            case StateKind.Unavailable:
                {
                    string message = MessageCatalog.MessageTemplate090.Render();
                    string caption = MessageCatalog.MessageTemplate007.Render();

                    MessageBoxService.QueryResult(message, caption, MessageButtons.OK, MessageIcon.Exclamation);
                    return false;
                }
            // Only Supported reaches this case among the states EvaluateVersionRules returns, so
            // it yields true.
            default:
                return state.GetState() == StateKind.Supported || state.GetState() == StateKind.UpdateRecommended;
        }
    }

    public static StateHolder ResolveValidationRules()
    {
        return ResolveValidationRules(CadSession.GetPluginVersion());
    }

    public static StateHolder ResolveValidationRules(PluginVersion version)
    {
        return EvaluateVersionRules(version, ConfigCache.GetItems());
    }

    /// <summary>
    /// Order of checks: an empty rule list gives Unavailable before the version is looked at, then
    /// a null or invalid version gives Unsupported, then the first rule whose version equals the
    /// given version decides the state.
    /// </summary>
    public static StateHolder EvaluateVersionRules(PluginVersion version, IReadOnlyList<VersionFlagPair> rules)
    {
        if (rules.Count == 0)
        {
            return new StateHolder(StateKind.Unavailable);
        }

        if (version == null || !version.IsValid)
        {
            FileLogger.Error(string.Format(StringTable.Get(1874184848), version), null);
            return new StateHolder(StateKind.Unsupported);
        }

        // Only the first equal rule counts, so a later duplicate version has no effect.
        VersionFlagPair rule = rules.FirstOrDefault(r => r.version == version);

        if (rule != null)
        {
            // A matching rule with includePrerelease false gives Supported, and true gives
            // UpdateRecommended. Example: a version listed with true shows the update dialog but
            // still runs.
            if (!rule.includePrerelease)
            {
                return new StateHolder(StateKind.Supported);
            }

            return new StateHolder(StateKind.UpdateRecommended);
        }

        // A valid version that no rule lists is Unsupported.
        return new StateHolder(StateKind.Unsupported);
    }
    #endregion
}
