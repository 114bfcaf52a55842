/*
 * Opens the dockable comments panel when it is not already shown, the environment variable allows
 * it and the OS major version is 10 or higher. Each refusal shows a dialog but still returns
 * Succeeded. The opened panel window is then owned by Revit's main window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Calbedex.Plugins.Core.UserInterface;
using Calbedex.Plugins.Revit.Export;
using static Calbedex.Resources;

namespace Calbedex.Plugins.Revit {

	[Regeneration(RegenerationOption.Manual), Transaction(TransactionMode.Manual)]
	public class BoxComments : IExternalCommand {

		/// <summary>
		/// Sequential layout with Unicode strings matches the native OS version structure read by
		/// RtlGetVersion; field order must not change.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct OsVersionInfo {
			internal int OsVersionInfoSize;
			internal int MajorVersion;
			internal int MinorVersion;
			internal int BuildNumber;
			internal int PlatformId;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
			internal string CsdVersion;
			internal ushort ServicePackMajor;
			internal ushort ServicePackMinor;
			internal short SuiteMask;
			internal byte ProductType;
			internal byte Reserved;
		}

		[DllImport("ntdll.dll", EntryPoint = "RtlGetVersion", SetLastError = true)]
		internal static extern bool RtlGetVersion(ref OsVersionInfo versionInfo);

		internal bool IsWindows10OrNewer() {
			OsVersionInfo osInfo;
			OperatingSystem os = System.Environment.OSVersion;
			osInfo = new OsVersionInfo();
			// The native call needs the struct size filled in before it runs.
			osInfo.OsVersionInfoSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(OsVersionInfo));
			// RtlGetVersion reports the real OS version, which Environment.OSVersion may not under
			// compatibility settings; a failed call leaves MajorVersion 0, so the method returns
			// false.
			RtlGetVersion(ref osInfo);
			if(os.Platform != System.PlatformID.Win32NT) {
				return false;
			}

			if(osInfo.MajorVersion < 10) {
				return false;
			}

			return true;
		}

		internal bool IsCorrectEnvironment() {
			// Only the first three upper-cased letters count, so "staging" becomes "STA"; an unset
			// variable gives null and passes.
			var environmentValue = System.Environment.GetEnvironmentVariable("CALBEDEX_ENV")?.ToUpper().Substring(0, 3);
			if(environmentValue == "DEV" || environmentValue == "STA") {
				return false;
			}

			return true;
		}

		public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements) {
			if(RevitCommentsApplication.ControlledApplication.GetDockablePane(RevitCommentsApplication.PaneId).IsShown()) {
				return Result.Succeeded;
			}

			if(!IsCorrectEnvironment()) {
				TaskDialog.Show(Calbedex.Resources.AddIn_name, Calbedex.Plugins.Revit.Resources.ViewCommentFailWrongEnvironment, TaskDialogCommonButtons.Ok);
				return Result.Succeeded;
			}

			if(!IsWindows10OrNewer()) {
				TaskDialog.Show(Calbedex.Resources.AddIn_name, Resources.ViewCommentFailFunctional, TaskDialogCommonButtons.Ok);
				return Result.Succeeded;
			}

			IPanelAdapter boxPanel = BoxPanelView.Open(BoxPanelView.TAB_COMMENTS, Resources.DockablePaneTitleComments, commandData.Application).panelAdapter;
			WindowInteropHelper windowInteropHelper = new WindowInteropHelper(boxPanel.parent);
			// Giving the panel window Revit's main window as owner keeps it tied to the Revit
			// window.
			windowInteropHelper.Owner = RevitAppManager.Process.ApplicationService.MainWindowHandle;

			return Result.Succeeded;
		}
	}
}
