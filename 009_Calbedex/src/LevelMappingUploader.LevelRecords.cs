using System.Collections.Generic;
using System.Linq;

internal sealed partial class LevelMappingUploader
{
    /// <summary>The session's Revit level records, as its configuration holds them by key.</summary>
    public static List<CopiedRecord> GetLevelRecords(UploadSession session)
    {
        return session.Disciplines.Lookup.Values.ToList();
    }
}
