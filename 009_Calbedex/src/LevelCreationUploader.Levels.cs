using System.Collections.Generic;
using System.Linq;

internal sealed partial class LevelCreationUploader
{
    /// <summary>
    /// The model levels held by the upload's ModelPropertyDefinition, by elevation; the same objects,
    /// so a changed choice stays in the property.
    /// </summary>
    internal static List<ElementProperty> GetSortedLevels(UploadSession session)
    {
        ModelPropertyDefinition levelProperty = session?.FindCustomProperty(p => p is ModelPropertyDefinition) as ModelPropertyDefinition;
        return (levelProperty?.GetProperties() ?? new List<ElementProperty>()).OrderBy(l => l.GetElevation()).ToList();
    }
}
