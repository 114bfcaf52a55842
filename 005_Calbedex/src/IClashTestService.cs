/*
 * Clash test access keyed by test GUID strings, with results fetched a page at a time.
 */
using Calbedex.Plugins.Core.Comments.Models;
using System.Collections.Generic;

internal interface IClashTestService
{
    // clash
    List<ClashTests> GetClashTests();
    void RefreshClashTests();
    ClashTestModel GetClashTest(string testGuid);
    List<ClashResultModel> GetClashResults(string testGuid, int offset, int limit);
    void SetClashResultStatus(string testGuid, string instanceGuid);
}
