/*
 * Revit application entry point that prepares the plugin at startup and builds its ribbon. Startup
 * first records the Revit and plugin versions in AppConfig and sets up assembly resolution and
 * diagnostics. It then stops with a failure dialog on LT and Vasari products. Otherwise it
 * registers the startup dialog handler, resolves the project context provider, creates the ribbon
 * tab with a general panel and a BIM panel, and sets up the comments pane. Shutdown only writes a
 * log entry.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Validation.VersionValidation;
using System;
using System.Reflection;

namespace Calbedex.Plugins.Revit
{
    [Regeneration(RegenerationOption.Manual)]
    public class App : IExternalApplication
    {
        public const string CalbedexDebugName = "Calbedex Revit Plugin Debug";
        /// <summary>
        /// Parsed at startup by the PluginVersion string constructor: "6.7.1" becomes Major 6,
        /// Minor 7 and Patch 1, with no prerelease.
        /// </summary>
        public const string PluginVersion = "6.7.1";
        /// <summary>
        /// Read once per process. Every ribbon button names this path as its assembly, so Revit
        /// loads each command class from the same file as this application.
        /// </summary>
        private static readonly string s_executingAssemblyPath = Assembly.GetExecutingAssembly().Location;

        public Result OnStartup(UIControlledApplication application)
        {
            string version = application.ControlledApplication.VersionName;
            string versionNumber = application.ControlledApplication.VersionNumber;
            string versionBuild = application.ControlledApplication.VersionBuild;
            Autodesk.Revit.ApplicationServices.LanguageType language = application.ControlledApplication.Language;

            CADVersion cadVersion = new CADVersion(ModelSourceApp.Revit, version, versionNumber, versionBuild, language.ToString(), null);
            // Inside this class the argument resolves to the version constant, while the name
            // after new resolves to the version type.
            PluginVersion pluginVersion = new PluginVersion(PluginVersion);
            AppConfig.SetVersions(cadVersion, pluginVersion);

            AssemblyResolver.Initialize();
            DiagnosticsSetup.Initialize();

            // This check runs after resolver and diagnostics setup, so both are in place even when
            // startup fails here.
            if (application.ControlledApplication.Product == ProductType.LT || application.ControlledApplication.Product == ProductType.Vasari)
            {
                TaskDialog.Show("CALBEDEX Revit plugin", $"CALBEDEX plugin doesn't work with this application product: {application.ControlledApplication.Product}", TaskDialogCommonButtons.Ok);
                return Result.Failed;
            }

            Dialogs.Register(new StartupHandler());
            ComponentRegistry.Resolve<ProjectContextProvider>();

            AddMenu(application);
            CommentsPaneApplication.InitializePane(application);

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            DiagnosticLogger.LogInfo("Revit shutdown", null);
            return Result.Succeeded;
        }

        private static void AddBimRibbonPanel(UIControlledApplication app, string ribbonTabId, string assemblyName)
        {
            // The last argument is the full type name that Revit instantiates on click; renaming a
            // command class without updating this string breaks the button.
            PushButtonData buttonComments = new PushButtonData(
                "Box Comments",
                "Box Comments",
                assemblyName,
                "Calbedex.Plugins.Revit.BoxComments");

            buttonComments.Image = AppIconProvider.GetBoxCommentsIconSmall();
            buttonComments.LargeImage = AppIconProvider.GetBoxCommentsIconLarge();

            PushButtonData buttonUpload = new PushButtonData(
                "BEX Export",
                "BEX Export",
                assemblyName,
                "Calbedex.Plugins.Revit.BexExport");

            buttonUpload.Image = AppIconProvider.GetUploadIconSmall();
            buttonUpload.LargeImage = AppIconProvider.GetUploadIconLarge();
            // Revit asks the named availability class whether to enable the button, so this string
            // must match that class's full type name.
            buttonUpload.AvailabilityClassName = "Calbedex.Plugins.Revit.BexExportAvailability";

            PushButtonData buttonProject = new PushButtonData(
                "Change Project",
                "Change Box Project",
                assemblyName,
                "Calbedex.Plugins.Revit.ChangeProject");

            buttonProject.Image = AppIconProvider.GetChangeProjectIconSmall();
            buttonProject.LargeImage = AppIconProvider.GetChangeProjectIconLarge();
            buttonProject.ToolTip = ChangeProject.CHANGEPROJECT_TOOLTIP;
            buttonProject.AvailabilityClassName = Calbedex.Plugins.Revit.ChangeProjectAvailability.CHANGEPROJECT_AVAILABILITY_NAME;

            var id = app.CreateRibbonPanel(ribbonTabId, "BIM");
            id.AddItem(buttonComments);
            id.AddItem(buttonUpload);
            id.AddItem(buttonProject);
        }

        private static void AddGeneralRibbonPanel(UIControlledApplication app, string ribbonTabId, string assemblyName)
        {
            PushButtonData buttonPublish = new PushButtonData(
                "Collab for Revit",
                "CALBEDEX Collab",
                assemblyName,
                "Calbedex.Plugins.Revit.Collab.Collab");

            buttonPublish.Image = AppIconProvider.GetCollabIconSmall();
            buttonPublish.LargeImage = AppIconProvider.GetCollabIconLarge();
            buttonPublish.AvailabilityClassName = "Calbedex.Plugins.Revit.Collab.CollabAvailability";

            PushButtonData buttonInformation = new PushButtonData(
                "Information",
                "CALBEDEX Information",
                assemblyName,
                "Calbedex.Plugins.Core.CalbedexSupportCommand");

            buttonInformation.Image = AppIconProvider.GetInformationIcon();
            buttonInformation.LargeImage = AppIconProvider.GetInformationIcon();
            buttonInformation.ToolTip = "Information about CALBEDEX Collab for Revit";
            // Reuses the Collab availability rule, which always reports the command as available,
            // so the Information button is enabled in every context.
            buttonInformation.AvailabilityClassName = Calbedex.Plugins.Revit.Collab.CollabAvailability.CLASS_NAME;


            var id = app.CreateRibbonPanel(ribbonTabId, "CALBEDEX Collab");
            id.AddItem(buttonPublish);
            id.AddItem(buttonInformation);
        }

        private static void AddMenu(UIControlledApplication app)
        {
            // Panels call this to get their title, which is the name of the active model.
            PageAwarePanelBase.TitleProvider = new Func<string>(GetModelFileName);
            try
            {
                // An add-in name containing "CalbedexDev" switches the tab label, so development
                // and release builds loaded together get separate tabs.
                if (app.ActiveAddInId.GetAddInName().Contains("CalbedexDev"))
                {
                    Labels.LabelText = CalbedexDebugName;
                }

                // Creating a tab that already exists throws; the catch below lets startup
                // continue, and the panels are still added to the tab found by its label.
                app.CreateRibbonTab(Labels.LabelText);
            }
            catch (Exception)
            {
                // Already exists
            }

            AddGeneralRibbonPanel(app, Labels.LabelText, s_executingAssemblyPath);
            AddBimRibbonPanel(app, Labels.LabelText, s_executingAssemblyPath);
        }

        private static string GetModelFileName()
        {
            UIDocument activeUIDocument = CommentsPaneApplication.UiApplication?.ActiveUIDocument;
            // Falls back to the fixed text "ModelName" when the comments pane has no UI
            // application yet or no document is active.
            return activeUIDocument is null ? "ModelName" : activeUIDocument.Document.Title;
        }
    }
}
