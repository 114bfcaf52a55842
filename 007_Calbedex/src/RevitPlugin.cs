/*
 * Runs as a single-instance host that presents itself as the Revit program and uses an
 * ElementSelectionCommand to receive messages. It keeps the running flag and the current
 * UIApplication in static fields so other code can read them.
 */
using System;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Client.Shared.Models;

internal sealed class RevitPlugin : SingleInstanceHost
{
    internal static bool IsRunning;
    internal static UIApplication UiApplication;

    private readonly INameSetter _messageReceiver = new ElementSelectionCommand();
    private readonly CadProgram _cadProgram = CadProgram.Revit;

    protected RevitPlugin()
    {
    }

    protected override INameSetter GetMessageReceiver()
    {
        return _messageReceiver;
    }

    protected override CadProgram GetCurrentProgram()
    {
        return _cadProgram;
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Set only after base initialization completes, and cleared only after base closing in
        // OnClosing.
        IsRunning = true;
    }

    protected override void OnClosing()
    {
        base.OnClosing();
        IsRunning = false;
    }

    internal void Execute(UIApplication uiDoc)
    {
        // Stored before Start so anything Start triggers can read the application.
        UiApplication = uiDoc;
        try
        {
            Start();
        }
        catch(Exception e)
        {
            Logger.LogError("Unexpected exception during running of command ", e);
            // Any exception from Start is logged, and then the host is closed.
            Close2();
        }
    }

    protected override CommandBinding GetConfig()
    {
        return default(CommandBinding);
    }
}
