using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

/// <summary>
/// Does Revit's part for the add-in and no more: finds the add-in through its manifest, loads
/// and starts it, prints the ribbon it built, opens a model as the active document, runs one
/// command (named by its class on the command line) through its availability class, and shuts the
/// add-in down.
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        string here = AppDomain.CurrentDomain.BaseDirectory;
        string commandName = args.Length > 0 ? args[0] : "BexExport";
        string modelPath = args.Length > 1 ? args[1] : Path.Combine(here, "Sample.model");

        // As Revit does: the first Application entry of the add-in manifests (*.addin) names the
        // assembly (relative to the manifest), the class, the add-in's id and its name.
        XElement entry = Directory.GetFiles(here, "*.addin").OrderBy(file => file)
            .SelectMany(file => XDocument.Load(file).Root.Elements("AddIn"))
            .FirstOrDefault(addInEntry => (string)addInEntry.Attribute("Type") == "Application");
        if (entry == null)
        {
            Console.WriteLine("No add-in manifest (*.addin) with an Application entry in " + here + ".");
            return 3;
        }

        string addInClass = (string)entry.Element("FullClassName");
        Assembly addIn = Assembly.LoadFrom(Path.Combine(here, (string)entry.Element("Assembly")));
        Application application = new Application("Autodesk Revit 2021", "2021", "20210224_1515(x64)", LanguageType.English_USA, ProductType.Revit);
        UIControlledApplication controlled = new UIControlledApplication(application, new AddInId(new Guid((string)entry.Element("AddInId")), (string)entry.Element("Name")));
        IExternalApplication app = (IExternalApplication)addIn.CreateInstance(addInClass);
        if (app == null)
        {
            Console.WriteLine("The add-in holds no " + addInClass + ".");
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
        int exitCode = button == null
            ? RunCommandEntry(addIn, addInClass, commandName, uiApplication)
            : RunCommand(addIn, button.ClassName, button.AvailabilityClassName, uiApplication);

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

    /// <summary>
    /// With no button of that class on the ribbon (under Mono OnStartup builds none), the command
    /// class of that name (by its full name, or beside the application class) runs as Revit runs a
    /// manifest's command entry, with its availability class (the command's name and
    /// "Availability") where the add-in has one.
    /// </summary>
    private static int RunCommandEntry(Assembly addIn, string addInClass, string commandName, UIApplication uiApplication)
    {
        Type command = addIn.GetType(commandName) ?? addIn.GetType(addInClass.Substring(0, addInClass.LastIndexOf('.') + 1) + commandName);
        if (command == null || !typeof(IExternalCommand).IsAssignableFrom(command))
        {
            Console.WriteLine("The ribbon has no button for " + commandName + ", and the add-in no command class of that name.");
            return 2;
        }

        Console.WriteLine("The ribbon has no button for " + commandName + "; its command class runs as a command entry.");
        return RunCommand(addIn, command.FullName, addIn.GetType(command.FullName + "Availability")?.FullName, uiApplication);
    }

    /// <summary>
    /// Revit enables the command only when its availability class allows it, and runs it only
    /// when enabled.
    /// </summary>
    private static int RunCommand(Assembly addIn, string className, string availabilityClassName, UIApplication uiApplication)
    {
        Console.WriteLine("Command " + className);
        if (availabilityClassName != null)
        {
            IExternalCommandAvailability availability = (IExternalCommandAvailability)addIn.CreateInstance(availabilityClassName);
            string available = Run(() => availability.IsCommandAvailable(uiApplication, new CategorySet()));
            Console.WriteLine("Available: " + available);
            if (available != bool.TrueString)
            {
                return 1;
            }
        }

        IExternalCommand command = (IExternalCommand)addIn.CreateInstance(className);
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
