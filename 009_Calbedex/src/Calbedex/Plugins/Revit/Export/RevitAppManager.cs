namespace Calbedex.Plugins.Revit.Export {
	/// <summary>
	/// The host application as a process. Its main window owns the add-in's own windows.
	/// </summary>
	internal sealed class RevitAppManager {
		public static RevitAppManager Process { get; } = new RevitAppManager();

		public System.Diagnostics.Process ApplicationService => System.Diagnostics.Process.GetCurrentProcess();
	}
}
