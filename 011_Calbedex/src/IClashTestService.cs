/*
 * Clash-test access: list and refresh the tests, fetch one test by string key, fetch its results
 * given a key and two ints, and update a test with two strings.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;

internal interface IClashTestService
{
    List<ClashTests> GetClashTests();

    void RefreshClashTests();

    ClashTestModel GetClashTest(string p0);

    List<ClashResultModel> GetClashResults(string p0, int p1, int p2);

    void UpdateClashTest(string p0, string p1);
}
