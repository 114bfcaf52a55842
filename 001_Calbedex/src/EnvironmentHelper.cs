/*
 * Maps an RPC environment value onto one of three tiers and turns a tier into display text, a
 * second resolved string and a launch target, all read through StringResolver and, for dialog
 * text, Localizer. The two dialog methods show a custom message box through StoreGateway. The
 * launch dialog's primary button starts the tier's target with shell execution, while its other
 * button and the info dialog's single button run empty actions.
 */
using System;
using System.Diagnostics;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed partial class EnvironmentHelper
{
    internal static EnvironmentTier GetEnvironmentTier(Calbedex.Plugins.Core.RPC.Environment environment)
    {
        // Prod and Stage map to Production, and Dev and DevSds map to Development; Local,
        // LocalDev, Regression and any value not listed fall to Local through the default case.
        switch (environment)
        {
            case Calbedex.Plugins.Core.RPC.Environment.Prod:
            case Calbedex.Plugins.Core.RPC.Environment.Stage:
                return EnvironmentTier.Production;
            case Calbedex.Plugins.Core.RPC.Environment.Dev:
            case Calbedex.Plugins.Core.RPC.Environment.DevSds:
                return EnvironmentTier.Development;
            case Calbedex.Plugins.Core.RPC.Environment.Local:
            case Calbedex.Plugins.Core.RPC.Environment.LocalDev:
            case Calbedex.Plugins.Core.RPC.Environment.Regression:
            default:
                return EnvironmentTier.Local;
        }
    }

    internal static void ShowLaunchDialog(EnvironmentTier tier)
    {
        // The tier's label, resolved but not translated, goes in as an argument to the translation
        // of the resolved message text.
        string message = string.Format(Localizer.Translate(StringResolver.Resolve(539602798), new object[] { GetEnvironmentLabel(tier) }));
        string title = Localizer.Translate(StringResolver.Resolve(539602598));
        // UseShellExecute lets the shell open the target, so it need not be an executable path,
        // and the start is deferred until the primary button is clicked.
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
            FileName = GetLaunchTarget(tier),
            UseShellExecute = true
        };

        StoreGateway.ShowMessage(title, message, MessageBoxButtons.Custom, () => { }, new MessageBoxButtonDefinition[]
        {
            new MessageBoxButtonDefinition
            {
                ButtonKind = MessageBoxButtons2.Secondary,
                ButtonLabel = Localizer.Translate(StringResolver.Resolve(539602567)),
                ClickAction = () => { }
            },
            new MessageBoxButtonDefinition
            {
                ButtonKind = MessageBoxButtons2.Primary,
                ButtonLabel = Localizer.Translate(StringResolver.Resolve(539602686)),
                ClickAction = () => Process.Start(startInfo)
            }
        });
    }

    internal static void ShowInfoDialog()
    {
        string message = Localizer.Translate(StringResolver.Resolve(539602676));
        string title = Localizer.Translate(StringResolver.Resolve(539602598));

        StoreGateway.ShowMessage(title, message, MessageBoxButtons.Custom, () => { }, new MessageBoxButtonDefinition[]
        {
            new MessageBoxButtonDefinition
            {
                ButtonKind = MessageBoxButtons2.Primary,
                ButtonLabel = Localizer.Translate(StringResolver.Resolve(539602488)),
                ClickAction = () => { }
            }
        });
    }

    /// <summary>
    /// Any EnvironmentTier value outside the three named cases reaches the ArgumentException;
    /// GetEnvironmentSlug below follows the same rule with its own strings.
    /// </summary>
    internal static string GetEnvironmentLabel(EnvironmentTier tier)
    {
        switch (tier)
        {
            case EnvironmentTier.Production:
                return StringResolver.Resolve(539602479);
            case EnvironmentTier.Development:
                return StringResolver.Resolve(539602467);
            case EnvironmentTier.Local:
                return StringResolver.Resolve(539602452);
        }
        throw new ArgumentException(StringResolver.Resolve(539602559));
    }

    internal static string GetEnvironmentSlug(EnvironmentTier tier)
    {
        switch (tier)
        {
            case EnvironmentTier.Production:
                return StringResolver.Resolve(539602516);
            case EnvironmentTier.Development:
                return StringResolver.Resolve(539602500);
            case EnvironmentTier.Local:
                return StringResolver.Resolve(539602353);
        }
        throw new ArgumentException(StringResolver.Resolve(539602559));
    }

    private static string GetLaunchTarget(EnvironmentTier tier)
    {
        // Production gets its own target; Development and Local share the other one.
        if (tier == EnvironmentTier.Production)
            return StringResolver.Resolve(539602328);
        return StringResolver.Resolve(539602419);
    }
}
