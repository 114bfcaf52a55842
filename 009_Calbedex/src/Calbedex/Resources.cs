namespace Calbedex
{
	/// <summary>
	/// The add-in's display texts: its name (dialog titles and the ribbon tab) and the ribbon panel
	/// titles.
	/// </summary>
	public class Resources
	{
		public static string AddIn_name => "CALBEDEX";

		public static string RibbonPanel_Calbedex_General__UpperCase => "CALBEDEX GENERAL";

		public static string RibbonPanel_Calbedex_Box_UpperCase => "CALBEDEX BIM";
	}
}
