using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

/// <summary>
/// Does Revit's part for the add-in and no more: loads the built add-in, starts it, prints the
/// ribbon it built, opens a model as the active document, runs one ribbon command (named by its
/// class on the command line) through its availability class, and shuts the add-in down.
/// </summary>
internal static class Program
{
    private const string AddInClass = "Calbedex.Plugins.Revit.App";

    private static int Main(string[] args)
    {
        string here = AppDomain.CurrentDomain.BaseDirectory;
        string commandName = args.Length > 0 ? args[0] : "BexExport";
        string modelPath = args.Length > 1 ? args[1] : Path.Combine(here, "Sample.model");

        Assembly addIn = Assembly.LoadFrom(Path.Combine(here, "Calbedex.dll"));
        Application application = new Application("Autodesk Revit 2021", "2021", "20210224_1515(x64)", LanguageType.English_USA, ProductType.Revit);
        UIControlledApplication controlled = new UIControlledApplication(application, new AddInId(Guid.NewGuid(), "Calbedex"));
        IExternalApplication app = (IExternalApplication)addIn.CreateInstance(AddInClass);
        if (app == null)
        {
            Console.WriteLine("The add-in holds no " + AddInClass + ".");
            return 3;
        }

        Console.WriteLine("OnStartup: " + Run(() => app.OnStartup(controlled)));
        PrintRibbon(controlled);

        UIApplication uiApplication = new UIApplication(application);
        Document document = uiApplication.OpenAndActivateDocument(modelPath).Document;
        Console.WriteLine("Active document: " + document.Title + " (" + document.PathName + ")");

        PushButton button = controlled.GetRibbonTabNames()
            .SelectMany(tab => controlled.GetRibbonPanels(tab))
            .SelectMany(panel => panel.GetItems())
            .OfType<PushButton>()
            .FirstOrDefault(item => item.ClassName == commandName || item.ClassName.EndsWith("." + commandName));
        int exitCode = button == null ? NoButton(commandName) : RunCommand(addIn, button, uiApplication);

        Console.WriteLine("OnShutdown: " + Run(() => app.OnShutdown(controlled)));
        return exitCode;
    }

    private static void PrintRibbon(UIControlledApplication controlled)
    {
        foreach (string tab in controlled.GetRibbonTabNames())
        {
            Console.WriteLine("Tab " + tab);
            foreach (RibbonPanel panel in controlled.GetRibbonPanels(tab))
            {
                Console.WriteLine("  Panel " + panel.Name);
                foreach (PushButton item in panel.GetItems().OfType<PushButton>())
                {
                    Console.WriteLine("    Button " + item.Name + ": " + item.ClassName + ", availability " + (item.AvailabilityClassName ?? "(none)"));
                }
            }
        }
    }

    private static int NoButton(string commandName)
    {
        Console.WriteLine("The ribbon has no button for " + commandName + ".");
        return 2;
    }

    /// <summary>
    /// Revit enables the button only when its availability class allows it, and runs the command
    /// only from an enabled button.
    /// </summary>
    private static int RunCommand(Assembly addIn, PushButton button, UIApplication uiApplication)
    {
        Console.WriteLine("Command " + button.ClassName);
        if (button.AvailabilityClassName != null)
        {
            IExternalCommandAvailability availability = (IExternalCommandAvailability)addIn.CreateInstance(button.AvailabilityClassName);
            string available = Run(() => availability.IsCommandAvailable(uiApplication, new CategorySet()));
            Console.WriteLine("Available: " + available);
            if (available != bool.TrueString)
            {
                return 1;
            }
        }

        IExternalCommand command = (IExternalCommand)addIn.CreateInstance(button.ClassName);
        string message = string.Empty;
        string result = Run(() => command.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet()));
        Console.WriteLine("Result: " + result);
        Console.WriteLine("Message: " + message);
        return result == Result.Succeeded.ToString() ? 0 : 1;
    }

    /// <summary>
    /// What the add-in returned, or what it threw. Under Mono a method that touches a WPF type
    /// throws when it is compiled; the host prints that and goes on.
    /// </summary>
    private static string Run<T>(Func<T> step)
    {
        try
        {
            return step().ToString();
        }
        catch (Exception ex)
        {
            Exception inner = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
            return "threw " + inner.GetType().FullName + ": " + inner.Message;
        }
    }
}
