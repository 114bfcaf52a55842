/*
 * Starts and stops the plugin inside Revit and builds its ribbon. OnStartup first records the host
 * and plugin versions in CadSession, then registers the assembly resolver and crash logger, and
 * only then rejects unsupported Revit products, so those registrations also happen on a rejected
 * start. After the check it sets the dialog service, registers a module, builds the tab and its
 * two panels, and starts the comments application. Each ribbon button is bound to its command
 * class, and optionally to an availability class, by full type-name strings.
 */
using System.Diagnostics;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

using Calbedex.Plugins.Core;

using Calbedex.Plugins.Core.Validation;
using Calbedex.Plugins.Core.Validation.VersionValidation;

namespace Calbedex.Plugins.Revit {
	[Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
	public class App : IExternalApplication {

		public const string CalbedexDebugName = "Calbedex Revit Plugin Debug";

		///<summary>
		///the format is x.x.x (without pre-release)
		///</summary>
		public const string PluginVersion = "6.7.1";
		/// <summary>
		/// Passed to every PushButtonData as the assembly that holds the command classes.
		/// </summary>
		static readonly string s_executingAssemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

        public Result OnStartup(UIControlledApplication application) {
            var cadVersion = new CADVersion(BimSoftware.Revit, application.ControlledApplication.VersionName, application.ControlledApplication.VersionNumber,
				application.ControlledApplication.VersionBuild, application.ControlledApplication.Language.ToString(), null);
             // Inside App the name PluginVersion means the constant, so the type must be fully
             // qualified; the "6.7.1" string is parsed here.
             var pluginVersion = new Calbedex.Plugins.Core.Validation.VersionValidation.PluginVersion(PluginVersion);

            CadSession.Initialize(cadVersion, pluginVersion);

			AssemblyResolver.RegisterResolver();
			ErrorHandling.RegisterCrashLogger();
			
			// Returns Failed before any ribbon item is created, so nothing else of the plugin is
			// set up for these products.
			if(application.ControlledApplication.Product == ProductType.Architecture || application.ControlledApplication.Product == ProductType.LT) {
				TaskDialog.Show(Calbedex.Resources.AddIn_name, $"Unfortunately Revit {application.ControlledApplication.Product} does not support Calbedex plugins!", TaskDialogCommonButtons.Ok);
				return Result.Failed;
			}

			MessageBoxService.SetService(new DialogService());
			ModuleRegistry.RegisterModule<SourceAdapter>();

            AddMenu(application);
			RevitCommentsApplication.OnStartup(application);

			return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application) {
			FileLogger.Info("Plugin is shutting down - host application shut down", null);
            return Result.Succeeded;
        }

		/// <summary>
		/// Button class names are built with nameof, so renaming a command class updates the
		/// string; a string that names no class leaves the button broken. Buttons appear in the
		/// order they are added.
		/// </summary>
		static void AddBimRibbonPanel(UIControlledApplication app, string ribbonTabId, string assemblyName) {

			/////      IFC
			PushButtonData btnBoxExport = new PushButtonData(nameof(BIMAddRibbon.btnBexExport), nameof(BIMAddRibbon.btnBexExport), assemblyName, $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(BexExport)}");
			btnBoxExport.Image = IconCatalog.GetIcon06();
			btnBoxExport.LargeImage = IconCatalog.GetIcon05();

			/////      Comments
			PushButtonData btnBoxComments = new PushButtonData(nameof(BIMAddRibbon.btnBoxComments), nameof(BIMAddRibbon.btnBoxComments), assemblyName, $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(BoxComments)}");
			btnBoxComments.Image = IconCatalog.GetIcon02();
			btnBoxComments.LargeImage = IconCatalog.GetIcon01();
			// Revit calls the named class to enable or disable the button; the export button has
			// no such class.
			btnBoxComments.AvailabilityClassName = $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(BoxCommentsAvailability)}";

			/////      Set project
			PushButtonData btnChangeProject = new PushButtonData(nameof(BIMAddRibbon.btnChangeProject), nameof(BIMAddRibbon.btnChangeProject), assemblyName, $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(ChangeProject)}");
			btnChangeProject.Image = IconCatalog.GetIcon16();
			btnChangeProject.LargeImage = IconCatalog.GetIcon15();
			btnChangeProject.ToolTip = ChangeProject.CHANGEPROJECT_TOOLTIP;
			btnChangeProject.AvailabilityClassName = $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(ChangeProjectAvailability)}";

			//add as push buttons to a ribbon panel
			RibbonPanel ribPanelBim = app.CreateRibbonPanel(ribbonTabId, Calbedex.Resources.RibbonPanel_Calbedex_Box_UpperCase);
			ribPanelBim.AddItem(btnBoxExport);
			ribPanelBim.AddItem(btnBoxComments);
			ribPanelBim.AddItem(btnChangeProject);
		}

		///<summary>
		///Add the first panel to the ribbon with the collaboration and account buttons
		///</summary>
		static void AddGeneralRibbonPanel(UIControlledApplication app, string ribbonTabId, string assemblyName) {
			PushButtonData pushBtnDataCollab = new PushButtonData(nameof(GeneralAddRibbon.btnCollabPanel), nameof(GeneralAddRibbon.btnCollabPanel), assemblyName, $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(Collab)}.{nameof(Collab.CollabHandler)}");
			pushBtnDataCollab.Image = IconCatalog.GetIcon04();
			pushBtnDataCollab.LargeImage = IconCatalog.GetIcon03();
			pushBtnDataCollab.AvailabilityClassName = $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(Collab)}.{nameof(Collab.CollabAvailability)}";
			
			PushButtonData pushBtnDataAccount = new PushButtonData(nameof(GeneralAddRibbon.btn_Account), nameof(GeneralAddRibbon.btn_Account), assemblyName, $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(Account)}");
			pushBtnDataAccount.Image = IconCatalog.GetIcon18();
			pushBtnDataAccount.LargeImage = IconCatalog.GetIcon18();
			pushBtnDataAccount.ToolTip = $"Shows details about the current CALBEDEX user and project access";
			pushBtnDataAccount.AvailabilityClassName = $"{nameof(Calbedex)}.{nameof(Plugins)}.{nameof(Revit)}.{nameof(AccountAvailability)}";

			//add as push buttons to a ribbon panel
			RibbonPanel ribPanelGeneral = app.CreateRibbonPanel(ribbonTabId, Resources.RibbonPanel_Calbedex_General__UpperCase);
			ribPanelGeneral.AddItem(pushBtnDataCollab);
			ribPanelGeneral.AddItem(pushBtnDataAccount);
		}

		static void AddMenu(UIControlledApplication app) {
			// Comments get the current model's title, or "N/A", as their service key.
			CommentsFeature.ServiceKeyProvider = GetModelFileName;

			//fail-tolerant
			try {
				// When the add-in's name contains the debug name, the header becomes a separate
				// debug tab name, so a debug build can run next to a normal one.
				if(app.ActiveAddInId.GetAddInName().Contains(App.CalbedexDebugName)) {
					string revitDebugTabName = Resources.AddIn_name + " Revit Debug";
					ConfigLabels.Header = revitDebugTabName;
				}
				// If creating the tab throws, for example because a tab of that name already
				// exists, the error is swallowed and the panels below are still added under
				// ConfigLabels.Header.
				app.CreateRibbonTab(ConfigLabels.Header);
			}
			catch (System.Exception) {

			}

			// The general panel is created first, so it is placed before the BIM panel on the tab.
			AddGeneralRibbonPanel(app, ConfigLabels.Header, s_executingAssemblyPath);
			AddBimRibbonPanel(app, ConfigLabels.Header, s_executingAssemblyPath);
		}
		
		static string GetModelFileName() {
			// Either a missing UI application or no open document gives "N/A".
			UIDocument? uiDoc = RevitCommentsApplication.UiApplication?.ActiveUIDocument;
			if(uiDoc is null) {
				return "N/A";
			}
			return uiDoc.Document.Title;
		}
	}
}
