/*
 * Hosts the CAD process inside Revit. It keeps the Revit application and a running flag in static
 * fields so other code can reach them. Startup and closing hooks switch that flag, and StartPlugin
 * stores the application before it runs the host.
 */
using System;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.RPC;

internal sealed class RevitAddIn : CadProcessHost
{
    /// <summary>
    /// Set true after the base startup runs and false after the base closing runs; it is static, so
    /// all instances share it.
    /// </summary>
    internal static bool IsRunning;
    internal static UIApplication RevitApp;

    private readonly ILogSink messageHandler = new ElementSelector();
    private readonly CADProgramEnum cadProgram = CADProgramEnum.Revit;

    protected RevitAddIn()
    {
    }

    protected override ILogSink GetMessageHandler() => messageHandler;

    protected override CADProgramEnum GetProgramKind() => cadProgram;

    protected override void OnAppStartup()
    {
        base.OnAppStartup();
        IsRunning = true;
    }

    protected override void OnClosing()
    {
        base.OnClosing();
        IsRunning = false;
    }

    internal void StartPlugin(UIApplication app)
    {
        // Stored before Execute so anything Execute starts can already read the application.
        RevitApp = app;
        try
        {
            Execute();
        }
        catch (Exception e)
        {
            // Any exception from Execute is logged with this fixed message and the exception, and
            // then the host is closed instead of the error being rethrown.
            const string error = "Det kunne ikke startes modeller fra Calbedex fordi denne version af Calbedex ikke understøtter den version af Revit der benyttes. Kontakt Calbedex support for at se hvilke Revit versioner som understøttes.";
            FileLogger.Error(error, e);

            Close();
        }
    }

    /// <summary>
    /// Always returns the type's default value, so no payload content is produced.
    /// </summary>
    protected override CommitPayload GetCommitPayload() => default(CommitPayload);
}
