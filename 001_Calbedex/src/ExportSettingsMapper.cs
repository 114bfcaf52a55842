/*
 * Copies six settings between the model client's export settings and report settings in either
 * direction, returning null for null input. The pairs are SelectedSiteID with MaxRows,
 * SelectedBuildingID with PageSize, SelectedBuildingName with Title, SelectedModelID with Columns,
 * SelectedModelName with Footer and ModelConflictMessage with Header; both methods use the same
 * pairs, so changing one pair means changing both.
 */
using App.Assets.Columns;

internal static class ExportSettingsMapper
{
	public static ReportSettings ToModelSelection(this CadModelClient.ExportSettings settings)
	{
		if (settings == null)
		{
			return null;
		}
		ReportSettings result = new ReportSettings();
		result.SetMaxRows(settings.SelectedSiteID);
		result.SetPageSize(settings.SelectedBuildingID);
		result.SetTitle(settings.SelectedBuildingName);
		result.SetColumns(settings.SelectedModelID);
		result.SetFooter(settings.SelectedModelName);
		result.SetHeader(settings.ModelConflictMessage);
		return result;
	}

	public static CadModelClient.ExportSettings ToExportSettings(this ReportSettings settings)
	{
		if (settings == null)
		{
			return null;
		}
		CadModelClient.ExportSettings result = new CadModelClient.ExportSettings();
		result.SelectedSiteID = settings.GetMaxRows();
		result.SelectedBuildingID = settings.GetPageSize();
		result.SelectedBuildingName = settings.GetTitle();
		result.SelectedModelID = settings.GetColumns();
		result.SelectedModelName = settings.GetFooter();
		result.ModelConflictMessage = settings.GetHeader();
		return result;
	}
}
