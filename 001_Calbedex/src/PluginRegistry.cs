/*
 * Registers a fixed list of property handlers, adds FileNameProperty only when asked and always
 * puts CadTitleProvider last.
 */
using System.Collections.Generic;

internal class PluginRegistry : ItemListHolder
{
    public PluginRegistry(bool includeFileName)
    {
        SetItems(new List<FileUploadHandler> { new VersionPropertyHandler(), new FolderPathPropertyPlugin(), new DatePropertyHandler(), new DrawingTextProperty(), new DisciplineKeys(), new SubDisciplineKeys(), new IfcConfigurationProvider() });
        if (includeFileName)
        {
            GetItems().Add(new FileNameProperty());
        }

        GetItems().Add(new CadTitleProvider());
    }
}
