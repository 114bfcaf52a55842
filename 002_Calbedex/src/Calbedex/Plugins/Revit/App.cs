/*
 * The Revit application entry point. On startup it records the Revit and plugin versions for
 * logging and runs system initialization. For MEP and LT products it shows a dialog and refuses to
 * load. Otherwise it sets the message box service, enables TLS 1.1 and 1.2, and builds a ribbon
 * tab and panel with five command buttons plus the view-on-sheet export hook. Shutdown only writes
 * a log entry.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;

namespace Calbedex.Plugins.Revit
{
    /// <inheritdoc />
    [Regeneration(RegenerationOption.Manual)]
    public class App : IExternalApplication
    {
        public const string CALBEDEX_DEBUG_NAME = "Calbedex Revit Plugin Debug";
        /// <summary>
        /// Every button is given this same assembly path, so Revit loads the named command classes
        /// from this assembly.
        /// </summary>
        private static readonly string ExecutingAssemblyPath = Assembly.GetExecutingAssembly().Location;
        /// <summary>
        /// This value can be changed in AddMenu before the tab is created, and the same value is
        /// then used to look up and create the panel.
        /// </summary>
        private static string RibbonTag = "Calbedex BIM";

        /// <inheritdoc />
        public Autodesk.Revit.UI.Result OnStartup(UIControlledApplication application)
        {
            #region Logger

            // Revit's version name, number and build fill CADVersion's name, majorVersion and
            // buildVersion, in that order.
            var cadVersion = new CADVersion(CadProgram.Revit, application.ControlledApplication.VersionName, application.ControlledApplication.VersionNumber, application.ControlledApplication.VersionBuild);
            // The string constructor marks the version valid only when it has exactly three
            // dot-separated integers, with an optional "-" tag after them.
            var pluginVersion = new PluginVersion($"{ThisAssembly.AssemblyVersion}");
            // This setup runs before the product check, so logging is initialized even when
            // startup is then refused.
            ExportConfig2.InitProgram(cadVersion, pluginVersion);
            SystemInitializer.Initialize();

            #endregion

            // For these two product types, startup returns Failed after the dialog, and no ribbon
            // items are added.
            if ((application.ControlledApplication.Product == ProductType.MEP ||
                 application.ControlledApplication.Product == ProductType.LT))
            {
                TaskDialog.Show(
                    "Calbedex Revit Plugin",
                    $"Unfortunately the Plugin is not currently enabled for Revit® version {application.ControlledApplication.Product}.\n" +
                    "Please reach out to calbedex support for more information.",
                    TaskDialogCommonButtons.Ok);
                return Result.Failed;
            }

            MessageBoxService.SetService(new TelemetrySink());
            // The |= adds TLS 1.1 and 1.2 while keeping any protocols that are already enabled.
            System.Net.ServicePointManager.SecurityProtocol |=
                System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            
            AddMenu(application);
            RevitContext.AddExportViewOnSheetButton(application);
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <inheritdoc />
        public Result OnShutdown(UIControlledApplication application)
        {
            Logger.Log(StringResolver.ResolveString(-1736873075), null);
            return Result.Succeeded;
        }

        void AddMenu(Autodesk.Revit.UI.UIControlledApplication app)
        {
            // Revit resolves the command class by this full name string when the button is used,
            // so renaming or moving a command class requires updating the string here.
            PushButtonData upload = new PushButtonData("Upload", 
                "Upload",
                ExecutingAssemblyPath, "Calbedex.Plugins.Revit.BexExport");
  
            upload.Image = RibbonIcons.UploadIcon16();
            upload.LargeImage = RibbonIcons.UploadIcon32();
  
            
            PushButtonData updateParameters = new PushButtonData("Update Parameters",
                "Update Parameters",
                ExecutingAssemblyPath, 
                "Calbedex.Plugins.Revit.Commands.UpdateParameterCommand");
            updateParameters.Image = RibbonIcons.UpdateParameterIcon16();
            updateParameters.LargeImage = RibbonIcons.UpdateParameterIcon32();
            // The availability class decides when Revit enables the button; Upload sets none, and
            // Logging uses its own class instead of AvailabilityByMenu.
            updateParameters.AvailabilityClassName = "Calbedex.Plugins.Revit.Commands.Availability.AvailabilityByMenu";
            
            PushButtonData exportViewOnSheet = new PushButtonData("Export View on Sheet",
                "Export View on Sheet",
                ExecutingAssemblyPath, 
                "Calbedex.Plugins.Revit.Commands.CalbedexExportViewOnSheetCommand");
            exportViewOnSheet.Image = RibbonIcons.UploadViewOnSheetIcon16();
            exportViewOnSheet.LargeImage = RibbonIcons.UploadViewOnSheetIcon32();
            exportViewOnSheet.AvailabilityClassName = "Calbedex.Plugins.Revit.Commands.Availability.AvailabilityByMenu";

            PushButtonData information = new PushButtonData("Information", 
                "Information", 
                ExecutingAssemblyPath, 
                "Calbedex.Plugins.Revit.Commands.InformationCommand");
            information.Image = RibbonIcons.InformationIcon();
            information.LargeImage = RibbonIcons.InformationIcon();
            information.ToolTip = "Opens the Extendable information page";
            information.AvailabilityClassName = "Calbedex.Plugins.Revit.Commands.Availability.AvailabilityByMenu";
            
            PushButtonData logging = new PushButtonData("Logging", 
                "Logging",
                ExecutingAssemblyPath, 
                "Calbedex.Plugins.Revit.Commands.LoggingCommand");
            logging.Image = RibbonIcons.LoggingIcon16();
            logging.LargeImage = RibbonIcons.LoggingIcon32();
            logging.ToolTip = "Opens the diagnostic logging window";
            logging.AvailabilityClassName = "Calbedex.Plugins.Revit.Commands.LoggingAvailability";

            // Gives the shared model-name source a callback that reads the active document's title
            // when asked.
            ModelNameSource.ExtractModelFileName = GetModelFileName;
    
            try
            {
                // An add-in whose name contains "Debug" gets its own tab name, so it can sit
                // beside the regular plugin.
                if (app.ActiveAddInId.GetAddInName().Contains("Debug"))
                {
                    RibbonTag = "Calbedex BIM Debug";
                }
                app.CreateRibbonTab(RibbonTag);
            }
            catch (Exception) { }

            // The panel and its buttons are added only when the tab has no panels yet, which
            // avoids duplicate buttons; they appear in the order they are added.
            if (app.GetRibbonPanels(RibbonTag).Count == 0)
            {
                RibbonPanel panelCalbedex = app.CreateRibbonPanel(RibbonTag, "Upload Model");
                
                panelCalbedex.AddItem(exportViewOnSheet);               
                panelCalbedex.AddItem(information);
                
                panelCalbedex.AddItem(upload);
                
                panelCalbedex.AddItem(updateParameters);
                panelCalbedex.AddItem(logging);
            }
        }
        private static string GetModelFileName()
        {
            // Returns an error text instead of a title when there is no UI application or no
            // active document.
            var current = RevitContext.UiApp?.ActiveUIDocument;
            if (current != null) return current.Document.Title;
            return "ERROR: No model is open.";
        }
    }
}
