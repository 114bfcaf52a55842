/*
 * Hosts the viewer inside Revit. Execute stores the UIApplication in a static field, then calls
 * TryLoad, and logs and closes the tool if loading throws. The static isRunning flag is set after
 * base creation and cleared after base closing. The overrides hand the base class a fixed
 * element-selection handler and the Revit software value.
 */
using System;
using System.Runtime.CompilerServices;
using Autodesk.Revit.UI;

internal sealed class ApplicationHost : ViewerHost
{
    // Fields
    internal static bool isRunning;

    internal static UIApplication uiApplication;

    private readonly IValueSetter messageHandler = new ElementSelectionHandler();

    private readonly BimSoftware software = BimSoftware.Revit;

    // Constructors

    protected ApplicationHost()
    {
    }

    [SpecialName]
    protected override IValueSetter CreateMessageHandler()
    {
        return messageHandler;
    }

    [SpecialName]
    protected override BimSoftware GetSessionToken()
    {
        return software;
    }

    protected override void OnCreated()
    {
        base.OnCreated();
        isRunning = true;
    }

    protected override void OnClosing()
    {
        base.OnClosing();
        isRunning = false;
    }

    internal void Execute(UIApplication wpfApp)
    {
        Exception exception;
        // Set before TryLoad so it is available during loading, and left set even when loading
        // fails.
        uiApplication = wpfApp;
        try
        {
            TryLoad();
        }
        catch (Exception exception2)
        {
            exception = exception2;
            FileLogger.Error(StringTable.kjf(1874167869), exception);
            CloseTool();
        }
    }

    protected override PluginContext GetConfiguration()
    {
        return default;
    }
}
