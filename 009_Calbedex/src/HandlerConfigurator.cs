using System.Collections.Generic;

internal sealed class HandlerConfigurator : IUploadService
{
    public void __n3adce3b32709077718552371(IColumnConfigurator columns, UploadPluginBase plugin, List<BoxProperty> properties)
    {
        // The extra button provider is added only when the plugin reports a duplicate file, and it
        // is registered before the other columns.
        if (UploadPluginBase.HasDuplicateFile(plugin))
        {
            columns.__nbde8d9069fb479d4c4c70886(new CustomButtonProvider());
        }

        columns.__nbde8d9069fb479d4c4c70886(new CustomButtonHandler());
        columns.__nbde8d9069fb479d4c4c70886(new CommentsWebPlugin());
        columns.__nbde8d9069fb479d4c4c70886(new UploadPluginFactory());
        // Columns are made visible after all handlers are registered.
        columns.SetColumnsVisible(true);
    }
}
