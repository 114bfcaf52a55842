using System.Collections.Generic;

/// <summary>
/// Standard list of property handlers.
/// </summary>
internal class StandardPipeline : ItemListBase
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="includeExtras">Determines if additional handlers should be added.</param>
    public StandardPipeline(bool includeExtras)
    {
        // Base handlers always run in this order; the extras are inserted between them and the
        // title handler.
        SetItems(new List<PluginPropertyHandler>()
        {
            new SelectionStage(),
            new TextPropertyHandler(),
            new GridStage(),
            new DisciplinePropertyPlugin(),
            new ValidationStage(),
        });

        if (includeExtras)
        {
            GetItems().Add(new VersionPropertyPlugin());
            GetItems().Add(new ListProperty());
            GetItems().Add(new FileNamePropertyMapping());
        }

        // Added last in both cases, so the title handler always runs after every other handler.
        GetItems().Add(new TitlePropertyHandler());
    }
}
