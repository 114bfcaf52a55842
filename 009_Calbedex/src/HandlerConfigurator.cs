using System.Collections.Generic;

internal sealed class HandlerConfigurator : IUploadService
{
    public void Configure(IColumnConfigurator columns, UploadPluginBase plugin, List<BoxProperty> properties)
    {
        // The level mapping button when the plugin reports a duplicate file (the building's levels are
        // locked), else the level creation button; either is registered before the other columns.
        if (UploadPluginBase.HasDuplicateFile(plugin))
        {
            columns.SetPlugin(new CustomButtonProvider());
        }
        else
        {
            columns.SetPlugin(new UploadPlugin());
        }

        columns.SetPlugin(new CustomButtonHandler());
        columns.SetPlugin(new CommentsWebPlugin());
        columns.SetPlugin(new UploadPluginFactory());
        // Columns are made visible after all handlers are registered.
        columns.SetColumnsVisible(true);
    }
}
