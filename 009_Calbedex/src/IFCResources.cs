using System.Resources;

/// <summary>
/// The IFC and level columns' texts, read by name from the add-in's resources (null when the
/// resource is absent).
/// </summary>
internal static class IFCResources
{
    private static readonly ResourceManager Manager = new ResourceManager("Calbedex.IFCResources", typeof(IFCResources).Assembly);

    internal static string ModelSyncDateDateAssetNotFoundError => Get(nameof(ModelSyncDateDateAssetNotFoundError));

    internal static string PreparationTools_SetSyncDateValueForActiveViewFailedError => Get(nameof(PreparationTools_SetSyncDateValueForActiveViewFailedError));

    private static string Get(string name)
    {
        try
        {
            return Manager.GetString(name);
        }
        catch (MissingManifestResourceException)
        {
            return null;
        }
    }
}
