/*
 * Registers column plugins on a configurator. A button provider is added first only when the
 * plugin reports a duplicate file; three fixed plugins follow, and then the columns are made
 * visible.
 */
using System.Collections.Generic;

internal sealed class HandlerConfigurator : IUploadService
{
    public void Configure(IColumnConfigurator columns, UploadPluginBase plugin, List<BoxProperty> properties)
    {
        if (UploadPluginBase.HasDuplicateFile(plugin))
        {
            columns.SetPlugin(new CustomButtonProvider());
        }

        columns.SetPlugin(new CustomButtonHandler());
        columns.SetPlugin(new CommentsWebPlugin());
        columns.SetPlugin(new UploadPluginFactory());
        columns.SetColumnsVisible(true);
    }
}
