/*
 * Adds one custom column per box property to the configurator, showing each only if its property
 * is available for the project, then installs a custom button factory.
 */
using Calbedex.Plugins.Core.Upload.RPC.Models;
using System.Collections.Generic;

internal sealed class BoxColumnMapper : IUploadService
{
    public void Configure(IColumnConfigurator target, UploadPluginBase project, List<BoxProperty> CustomBoxProperties)
    {
        CustomBoxProperties.ForEach(e =>
        {
            PluginWeb_CustomColumn column = PluginWeb_CustomColumn.PluginColumnFromBoxProperty(e);
            column.IsVisible = e.IsAvailable(project);
            target.AddCustomColumn(column);
        });
        target.SetPlugin(new CustomButtonFactory());
    }
}
