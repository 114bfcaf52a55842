using System.Collections.Generic;

/// <summary>
/// Adds a column for each property and the custom buttons to the column sink.
/// </summary>
internal sealed class ColumnBuilder : IChangeApplier
	{
		public void Apply(IColumnSink writeFile, UploadControllerBase buildForView, List<PluginPropertyHandler> boxProperties)
		{
			// Columns are added in list order and the custom buttons last; visibility depends on
			// the view passed in.
			boxProperties.ForEach(property =>
			{
				Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn column = Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_CustomColumn.PluginColumnFromBoxProperty(property);
				column.IsVisible = property.IsAvailable(buildForView);
				writeFile.AddColumn(column);
			});
			writeFile.AddButtonProvider(new CustomButtonProvider());
		}
	}
