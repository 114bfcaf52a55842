/*
 * Groups an upload's data records by building element and pairs each element with its IFC context
 * and its sheets. For each entry in upload.Entries, the records tied to that element's Guid are
 * filtered once. The filtered list is then split: the record whose Key is the Guid becomes the
 * element's DocumentSetup, and every other record becomes a DrawingUploadSession. Both builders
 * also get the element's external key.
 */
using System.Collections.Generic;
using System.Linq;

internal static class ElementBuilder
{
    public static List<ItemBundle> BuildElements(UploadItem upload, List<DataRecord> records)
    {
        var bundles = new List<ItemBundle>();
        foreach (PluginBuildingData building in upload.Entries)
        {
            string elementGuid = building.Guid;
            // A record belongs to the element when its own Key or its ParentKey equals the element
            // Guid. The element's own record and its child records are both kept here for the two
            // builders to split.
            List<DataRecord> matchingRecords = records.Where(r => r.Key == elementGuid || r.ParentKey == elementGuid).ToList();
            DocumentSetup setup = BuildSetup(upload.Results.Contexts, matchingRecords, elementGuid, building.GetExternalKey());
            List<DrawingUploadSession> sessions = BuildSessions(upload.ViewFilter.Sheets, matchingRecords, elementGuid, building.GetExternalKey());
            bundles.Add(new ItemBundle(elementGuid, setup, sessions));
        }
        return bundles;
    }

    private static List<DrawingUploadSession> BuildSessions(List<SheetItem> sheets, List<DataRecord> records, string elementGuid, string externalKey)
    {
        var sessions = new List<DrawingUploadSession>();
        // Only child records (Key differs from the element Guid) become sessions. Each one must
        // match a sheet by key, or the whole build throws.
        foreach (DataRecord record in records.Where(r => r.Key != elementGuid).ToList())
        {
            SheetItem sheet = sheets.FirstOrDefault(s => s.GetKey() == record.Key);
            if (sheet == null)
            {
                throw new LookupException(ResourceStringLoader.LookupString(1372565002));
            }
            sessions.Add(new DrawingUploadSession(sheet, record, elementGuid, externalKey));
        }
        return sessions;
    }

    /// <summary>
    /// Returns null unless both a context and a record with the element Guid exist. When there are
    /// duplicates, the first match of each is used.
    /// </summary>
    private static DocumentSetup BuildSetup(List<IfcUploadContext> contexts, List<DataRecord> records, string elementGuid, string externalKey)
    {
        IfcUploadContext context = contexts.FirstOrDefault(c => c.GetKey() == elementGuid);
        DataRecord record = records.FirstOrDefault(r => r.Key == elementGuid);
        if (context != null)
        {
            if (record != null)
            {
                return new DocumentSetup(context, record, externalKey);
            }
        }
        return null;
    }
}
