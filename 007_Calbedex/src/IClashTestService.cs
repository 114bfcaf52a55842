/*
 * Lists, reloads, renames and reads clash tests; results are fetched by test id in pages set by
 * skip and top.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;

internal interface IClashTestService
{

    List<ClashTests> GetClashTests();

    void ReloadTests();

    List<ClashResultModel> GetClashResults(string clashTestId, int skip, int top);

    void RenameTest(string clashTestId, string testName);

    ClashTestModel GetClashTest(string clashTestId);

}
