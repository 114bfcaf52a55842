// Stand-in for Revit's API: only the members that the add-in calls.
using System;

namespace Autodesk.Revit.DB
{
public static class ExportUtils
{
    /// <summary>The element's stable export id, derived from the document and the element id.</summary>
    public static Guid GetExportId(Document document, ElementId id)
    {
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(document.PathName + "/" + id));
            return new Guid(hash);
        }
    }
}
}
