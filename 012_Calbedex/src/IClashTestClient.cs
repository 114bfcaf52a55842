/*
 * Lists, refreshes, reads and renames clash tests; GetClashResults takes a size and a part
 * alongside the test ID, and RefreshClashTests returns nothing.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;

internal interface IClashTestClient {
    List<ClashTests> GetClashTests();
    void RefreshClashTests();
    ClashTestModel GetClashTest(string testId);
    List<ClashResultModel> GetClashResults(
        string clashTestId, int size, int part);
    void RenameClashTest(string clashTestId, string name);
}
