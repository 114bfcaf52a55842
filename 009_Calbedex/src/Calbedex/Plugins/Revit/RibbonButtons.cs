using Autodesk.Revit.UI;

namespace Calbedex.Plugins.Revit {
	/// <summary>
	/// The BIM panel's buttons. App names each button (and its text) after these members.
	/// </summary>
	internal static class BIMAddRibbon {
		public static PushButton btnBexExport;
		public static PushButton btnBoxComments;
		public static PushButton btnChangeProject;
	}

	/// <summary>
	/// The General panel's buttons. App names each button (and its text) after these members.
	/// </summary>
	internal static class GeneralAddRibbon {
		public static PushButton btnCollabPanel;
		public static PushButton btn_Account;
	}
}
