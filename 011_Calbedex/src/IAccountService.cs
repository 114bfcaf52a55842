/*
 * Account lookups that return wrapped results for a file path, an item title, item types and
 * upload items, plus two status queries and creating an identity from a string and a long.
 */
using System.Collections.Generic;

public interface IAccountService
{
    bmq<string> GetFilePath(azz p0);

    bmq<string> GetItemTitle(string p0);

    bmq<List<pt>> GetItemTypes();

    bmq<List<UploadItem>> GetUploadItems();

    hs GetStatus(azz p0);

    hs GetStatusFor(IEntityReference p0);

    azz CreateIdentity(string p0, long p1);
}
