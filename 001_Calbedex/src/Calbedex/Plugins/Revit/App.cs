using System;

#region Revit

using System.Reflection;
using Autodesk.Revit.UI;

#endregion Revit

using Calbedex.Plugins.Core.Validation.VersionValidation;

namespace Calbedex.Plugins.Revit
{
    // Allow regeneration of the model during external events raised.
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    public class App : IExternalApplication
    {
        /// <summary>
        /// This is the internally used name of the plugin
        /// </summary>
        public const string CALBEDEX_DEBUG_NAME = "Calbedex Revit Plugin Debug";

        /// <summary>
        /// Memoize the full path of this assembly.
        /// </summary>
        static string ExecutingAssemblyPath = Assembly.GetExecutingAssembly().Location;

        static string RibbonTag = "Calbedex Files";

        #region Revit_Event_Handlers

        public Result OnStartup(UIControlledApplication application)
        {
            // This is done before the edition check so that the session is already set up even
            // when startup is refused.
            var cadVersion = new Core.Validation.VersionValidation.CADVersion(
                Core.Client.Shared.Models.CadProgram.Revit,
                application.ControlledApplication.VersionName,
                application.ControlledApplication.VersionNumber,
                application.ControlledApplication.VersionBuild);

            PluginVersion currentPluginVersion = new PluginVersion(TypeExtension.BuildVersionString);
            PluginSession.Initialize(cadVersion, currentPluginVersion);

            AssemblyResolver.InitializeAssemblyLoading();

            // MEP and Structure editions are refused. Returning Failed here leaves out the store,
            // the ribbon and the comments setup.
            if (application.ControlledApplication.Product == Autodesk.Revit.ApplicationServices.ProductType.MEP ||
                application.ControlledApplication.Product == Autodesk.Revit.ApplicationServices.ProductType.Structure)
            {
                TaskDialog.Show("Calbedex Plugin", $"Important note:\n\nThe native Calbedex plugin doesn't work with:\n'{application.ControlledApplication.Product}'!", TaskDialogCommonButtons.Ok);
                return Result.Failed;
            }

            StoreGateway.SetStore(new RevitStore());
            // The OR-assignment adds TLS 1.1 and 1.2 on top of the protocols already enabled,
            // without removing any.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            AddMenu(application);
            CommentsApplication.Initialize(application);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            Logger.Log("Shutdown of the plugin was requested.", null);
            return Result.Succeeded;
        }

        #endregion

        /// <summary>
        /// Create a new ribbon panel.
        /// </summary>
        private void AddMenu(UIControlledApplication app)
        {
            PushButtonData uploadBtn = new PushButtonData("Upload", "Upload", ExecutingAssemblyPath, "Calbedex.Plugins.Revit.BexExport");
            uploadBtn.Image = ImageMaker.upload_16();
            uploadBtn.LargeImage = ImageMaker.upload_32();

            PushButtonData downloadBtn = new PushButtonData("Download", "Download", ExecutingAssemblyPath, "Calbedex.Plugins.Revit.BexImport");
            
            downloadBtn.Image = ImageMaker.download_16();
            downloadBtn.LargeImage = ImageMaker.download_32();
            downloadBtn.AvailabilityClassName = "Calbedex.Plugins.Revit.AvailableOnlyIfBimExchangeLoaded";

            PushButtonData boxCommentButton = new PushButtonData("Calbedex_Plugin_BoxComments", "Add\nBox\nComments", ExecutingAssemblyPath, "Calbedex.Plugins.Revit.BoxComments");
            boxCommentButton.Image = ImageMaker.comments_16();
            boxCommentButton.LargeImage = ImageMaker.comments_32();
            boxCommentButton.AvailabilityClassName = "Calbedex.Plugins.Revit.AvailableOnlyIfBimExchangeLoaded";

            PushButtonData unitsCheck = new PushButtonData("Calbedex_Plugin_UnitsCheck", "Units Check", ExecutingAssemblyPath, "Calbedex.Plugins.Revit.UnitsCheck");
            
            unitsCheck.Image = ImageMaker.units_32();
            unitsCheck.LargeImage = ImageMaker.units_32();
            unitsCheck.ToolTip = "Check the Revit Model for common errors, eg. false units/decimals, view ranges and level heights.";
            unitsCheck.AvailabilityClassName = "Calbedex.Plugins.Revit.AvailableOnlyIfBimExchangeLoaded";

            PushButtonData toolButton = new PushButtonData(StringResolver.Resolve(539580005), StringResolver.Resolve(539579983), ExecutingAssemblyPath, StringResolver.Resolve(539579832));
            toolButton.Image = ImageMaker.tool_16();
            toolButton.LargeImage = ImageMaker.tool_32();
            toolButton.ToolTip = StringResolver.Resolve(539579790);
            toolButton.AvailabilityClassName = StringResolver.Resolve(539579889);

            // The comments feature takes the active document's title through this delegate, so it
            // must be set before any comment command runs.
            CommentsFeature.TextProvider = GetModelFileName;
            try
            {
                // Use a separate ribbon tab when the debug version of the plugin is used.
                if (app.ActiveAddInId.GetAddInName().Contains(App.CALBEDEX_DEBUG_NAME))
                {
                    // Debug builds get a separate tab, so they do not collide with a release build
                    // loaded at the same time.
                    RibbonTag = "Calbedex Files DEBUG";
                }

                // CreateRibbonTab throws when a tab with this name already exists; the empty catch
                // lets the panel check below run anyway.
                app.CreateRibbonTab(RibbonTag);
            }
            catch (Exception)
            {
            }
            // The panel is added only if the tab has none yet, so a second load into the same tab
            // does not add duplicate buttons.
            if (app.GetRibbonPanels(RibbonTag).Count == 0)
            {
                RibbonPanel acceleratorPanel = app.CreateRibbonPanel(RibbonTag, "Upload & Download");
                acceleratorPanel.AddItem(boxCommentButton);
                acceleratorPanel.AddItem(unitsCheck);
                acceleratorPanel.AddItem(uploadBtn);
                acceleratorPanel.AddItem(downloadBtn);
                acceleratorPanel.AddItem(toolButton);
            }
        }

        /// <summary>
        /// Returns the title of the active document.
        /// </summary>
        /// <returns></returns>
        static string GetModelFileName()
        {
            UIDocument uiDocument = CommentsApplication.UiApplication?.ActiveUIDocument;
            if (uiDocument != null)
            {
                return uiDocument.Document.Title;
            }
            // Fixed fallback text, used when there is no UI application or no active document.
            return "PlugInCanNotFindModelFileName";
        }
    }
}
