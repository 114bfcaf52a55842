/*
 * Maps deployment environments onto three launch targets and shows information dialogs; the help
 * dialog can open a location chosen by the target. MapEnvironment reduces an environment to a
 * target. ShowHelpDialog then uses the label and launch-target lookups to build the dialog text
 * and a LaunchContext. That context holds prepared start info, and the process starts only from
 * the primary button's callback, so showing the dialog alone launches nothing.
 */
using System;
using System.Diagnostics;
using static TalbeZa.Core.SharedCommands.MessageBoxCommands;

internal sealed partial class EnvironmentLauncher
{
    /// <summary>
    /// Stage shares the Prod target and DevSds shares the Dev target; any other value, including an
    /// enum value not listed, falls through to Local instead of throwing.
    /// </summary>
    internal static EnvironmentTarget MapEnvironment(DeploymentEnvironment environment)
    {
        switch (environment)
        {
            case DeploymentEnvironment.Prod:
            case DeploymentEnvironment.Stage:
                return EnvironmentTarget.Prod;
            case DeploymentEnvironment.Dev:
            case DeploymentEnvironment.DevSds:
                return EnvironmentTarget.Dev;
            default:
                return EnvironmentTarget.Local;
        }
    }

    internal static void ShowHelpDialog(EnvironmentTarget target)
    {
        var context = new LaunchContext();
        var message = MessageCatalog.CreateFromStringL(GetEnvironmentLabel(target)).Render();
        var title = MessageCatalog.MessageTemplate146.Render();
        // UseShellExecute lets the operating system open the target with its associated handler,
        // so the target need not be an executable path.
        context.StartInfo = new ProcessStartInfo
        {
            FileName = GetLaunchTarget(target),
            UseShellExecute = true
        };
        // The close callback and the secondary button do nothing; only the primary button, bound
        // to context.Launch, calls Process.Start with the prepared info.
        MessageBoxService.ShowMessage(title, message, MessageBoxIconType2.Information, () => { }, new[]
        {
            new MessageBoxCommandData
            {
                ButtonType = MessageBoxButtonType.Secondary,
                Text = MessageCatalog.MessageTemplate014.Render(),
                Callback = () => { }
            },
            new MessageBoxCommandData
            {
                ButtonType = MessageBoxButtonType.Primary,
                Text = MessageCatalog.MessageTemplate013.Render(),
                Callback = context.Launch
            }
        });
    }

    internal static void ShowInfoDialog()
    {
        var message = MessageCatalog.MessageTemplate016.Render();
        var title = MessageCatalog.MessageTemplate146.Render();
        MessageBoxService.ShowMessage(title, message, MessageBoxIconType2.Information, () => { }, new[]
        {
            new MessageBoxCommandData
            {
                ButtonType = MessageBoxButtonType.Primary,
                Text = MessageCatalog.MessageTemplate015.Render(),
                Callback = () => { }
            }
        });
    }

    internal static string GetEnvironmentLabel(EnvironmentTarget target)
    {
        // Only the three defined targets have labels; a value outside them, such as an
        // out-of-range cast, throws ArgumentException, while every result of MapEnvironment is
        // accepted.
        return target switch
        {
            EnvironmentTarget.Prod => StringTable.kjf(1874104094),
            EnvironmentTarget.Dev => StringTable.kjf(1874104082),
            EnvironmentTarget.Local => StringTable.kjf(1874104067),
            _ => throw new ArgumentException(StringTable.kjf(1874104110))
        };
    }

    internal static string GetEnvironmentDescription(EnvironmentTarget target)
    {
        return target switch
        {
            EnvironmentTarget.Dev => StringTable.kjf(1874104051),
            EnvironmentTarget.Prod => StringTable.kjf(1874104003),
            EnvironmentTarget.Local => StringTable.kjf(1874104032),
            _ => throw new ArgumentException(StringTable.kjf(1874104110))
        };
    }

    private static string GetLaunchTarget(EnvironmentTarget target)
    {
        // Only Prod gets its own launch target; Dev and Local share the other one.
        return target == EnvironmentTarget.Prod ? StringTable.kjf(1874103943) : StringTable.kjf(1874103970);
    }

    /// <summary>
    /// Carrying the start info in an object lets the button callback be a parameterless method that
    /// still reaches the info prepared before the dialog was shown.
    /// </summary>
    private sealed class LaunchContext
    {
        public ProcessStartInfo StartInfo;

        internal void Launch()
        {
            Process.Start(StartInfo);
        }
    }
}
