/*
 * Clash-test contract: lists and refreshes tests, finds or renames one by id, and pages results by
 * offset and count.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;
using Calbedex.Plugins.Core.Comments.Models.ClashModels;

internal interface IClashService
{
    List<ClashTests> GetClashTests();
    void Refresh();
    ClashTestModel FindClashTest(string id);
    List<ClashResultModel> GetClashResults(string testId, int offset, int count);
    void RenameClashTest(string id, string name);
}
