/*
 * Lists, refreshes, renames and reads clash tests by name; results come one page at a time through
 * skip and take.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;

internal interface IClashTestService
{
    List<ClashTests> GetClashTests();
    void RefreshClashTests();
    ClashTestModel GetClashTest(string name);
    List<ClashResultModel> GetClashResults(string name, int skip, int take);
    void RenameClashTest(string oldName, string newName);
}
