/*
 * Registers the add-in with Revit. At startup it records the host Revit version and this plugin's
 * version in session state, hooks up assembly resolution and unhandled-error handling, and refuses
 * to load in the Architecture and Structure products. On other products it installs the dialog
 * service, loads the startup module, builds a ribbon tab with two panels and initializes the
 * comments app. The buttons name their command classes as text, and these resolve against this
 * assembly's path. Shutdown only logs.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.Client.Shared.Models;
using Calbedex.Plugins.Core.Validation.VersionValidation;

namespace Calbedex.Plugins.Revit
{
	[Regeneration(RegenerationOption.Manual)]
	public class App : IExternalApplication
	{
		/// <summary>
		/// When this text appears anywhere in the add-in name, the ribbon switches to a separate
		/// debug tab.
		/// </summary>
		public const string CalbedexDebugName = "Calbedex Revit Plugin Debug";
		/// <summary>
		/// The string constructor parses this into 6, 7 and 1. The constant and the type share a
		/// name; in new PluginVersion(...) the name binds to the type.
		/// </summary>
		public const string PluginVersion = "6.7.1";
		/// <summary>
		/// Full path of this assembly. PushButtonData takes it as the assembly that holds each
		/// button's command class.
		/// </summary>
		private static readonly string s_executingAssemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;

		public Result OnStartup(UIControlledApplication application)
		{
			string revitVersionName = application.ControlledApplication.VersionName;
			string revitVersionNumber = application.ControlledApplication.VersionNumber;
			string revitVersionBuild = application.ControlledApplication.VersionBuild;
			LanguageType revitLanguage = application.ControlledApplication.Language;
			// Session state, the resolver and the error hook are set up before the product check,
			// so they are in place even when startup then fails.
			CadSessionState.Initialize(new CADVersion(CadProgram.Revit, revitVersionName, revitVersionNumber, revitVersionBuild, revitLanguage.ToString(), null), new PluginVersion(PluginVersion));
			AssemblyResolver.RegisterResolver();
			ErrorGuard.RegisterUnhandledHandler();
			// Returning Failed here skips the dialog service, the module load, the ribbon and the
			// comments app.
			if (application.ControlledApplication.Product is ProductType.Architecture or ProductType.Structure)
			{
				TaskDialog.Show($"Calbedex Collab {PluginVersion}", $"The '{application.ControlledApplication.Product}' version of Revit is not supported.", TaskDialogCommonButtons.Ok);
				return Result.Failed;
			}
			DialogServiceProxy.SetService(new WebViewBridge());
			ServiceLocator.Load<StartupModule>();
			AddMenu(application);
			RevitCommentsApp.Initialize(application);
			return Result.Succeeded;
		}

		public Result OnShutdown(UIControlledApplication application)
		{
			Logger.LogInfo("Shutting down", null);
			return Result.Succeeded;
		}

		/// <summary>
		/// Adds the BIM panel with three buttons in the order given. The toggle button sets no
		/// availability class, unlike the other two.
		/// </summary>
		private static void AddBimRibbonPanel(UIControlledApplication app, string ribbonTabId, string assemblyName)
		{
			var toggleShowCollabBtn = new PushButtonData(
				"Toggle Collab",
				"Toggle Collab",
				assemblyName,
				ResourceStringLoader.LookupString(1372471246)
			)
			{
				Image = IconCatalog.GetIcon05(),
				LargeImage = IconCatalog.GetIcon06(),
			};

			var showcheckSelectCollabBtn = new PushButtonData(
				"Show Collab On Selected",
				"Show Collab On Selected",
				assemblyName,
				ResourceStringLoader.LookupString(1372471171)
			)
			{
				Image = IconCatalog.GetIcon01(),
				LargeImage = IconCatalog.GetIcon02(),
				AvailabilityClassName = ResourceStringLoader.LookupString(1372471141),
			};

			var openCollabFeedback = new PushButtonData(
				ResourceStringLoader.LookupString(1372471099),
				ResourceStringLoader.LookupString(1372471085),
				assemblyName,
				ResourceStringLoader.LookupString(1372471046)
			)
			{
				Image = IconCatalog.GetIcon11(),
				LargeImage = IconCatalog.GetIcon12(),
				ToolTip = "Opens Calbedex Collab",
				AvailabilityClassName = ResourceStringLoader.LookupString(1372470991),
			};

			// The tab with this id must already exist, either created or found in AddMenu.
			var panel = app.CreateRibbonPanel(ribbonTabId, "BUILDING INFORMATION MODELLING");
			panel.AddItem(toggleShowCollabBtn);
			panel.AddItem(showcheckSelectCollabBtn);
			panel.AddItem(openCollabFeedback);
		}

		/// <summary>
		/// AddMenu calls this before the BIM panel, so this panel appears first on the tab.
		/// </summary>
		private static void AddGeneralRibbonPanel(UIControlledApplication app, string ribbonTabId, string assemblyName)
		{
			var toggleCollabBtn = new PushButtonData(
				ResourceStringLoader.LookupString(1372470927),
				ResourceStringLoader.LookupString(1372470905),
				assemblyName,
				ResourceStringLoader.LookupString(1372470891)
			)
			{
				Image = IconCatalog.GetIcon03(),
				LargeImage = IconCatalog.GetIcon04(),
				AvailabilityClassName = ResourceStringLoader.LookupString(1372470858),
			};

			// The help button uses one icon for both sizes. Its command and availability classes
			// are given as literal text, not as looked-up strings.
			var collabHelpBtn = new PushButtonData(
				ResourceStringLoader.LookupString(1372470805),
				ResourceStringLoader.LookupString(1372470793),
				assemblyName,
				"Calbedex.Plugins.Revit.Collab.CollabHelp"
			)
			{
				Image = IconCatalog.GetIcon14(),
				LargeImage = IconCatalog.GetIcon14(),
				ToolTip = "Open Help Desk",
				AvailabilityClassName = "Calbedex.Plugins.Revit.Collab.GalaxyHelpAvailability",
			};

			var panel = app.CreateRibbonPanel(ribbonTabId, "CALBEDEX COLLAB");
			panel.AddItem(toggleCollabBtn);
			panel.AddItem(collabHelpBtn);
		}

		private static void AddMenu(UIControlledApplication app)
		{
			// Lets the comments plugin name the current page after the open model.
			CommentsPluginBase.PageIdProvider = GetModelFileName;

			var assemblyName = s_executingAssemblyPath;
			try
			{
				// The debug check overwrites StringKeys.DefaultKey itself, so both panels below
				// also go onto the debug tab.
				if (app.ActiveAddInId.GetAddInName().Contains(CalbedexDebugName))
				{
					const string ribbonTabDebugName = "Calbedex Collab Debug";
					StringKeys.DefaultKey = ribbonTabDebugName;
				}
				app.CreateRibbonTab(StringKeys.DefaultKey);
			}
			catch(Exception)
			{
				// Ribbon tab already created
			}

			// Panels are added even when tab creation threw, since the tab then already exists
			// under this key.
			AddGeneralRibbonPanel(app, StringKeys.DefaultKey, assemblyName);
			AddBimRibbonPanel(app, StringKeys.DefaultKey, assemblyName);
		}

		/// <summary>
		/// Returns the active model's title. It returns "RevitViewDebug" when the comments app has
		/// no UI application or no document is active.
		/// </summary>
		private static string GetModelFileName()
		{
			var activeUiDocument = RevitCommentsApp.UiApplication?.ActiveUIDocument;
			return activeUiDocument == null ? "RevitViewDebug" : activeUiDocument.Document.Title;
		}
	}
}
