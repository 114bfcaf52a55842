using System.Collections.Generic;
using Calbedex.Plugins.Core.Comments.Models;

namespace Calbedex.Plugins.Core.Comments;

/// <summary>
/// The clash tool that ClashServiceCommands forwards the clash page's calls to.
/// </summary>
internal interface ClashCommand
{
    void OpenClashWindowToSelectClash();

    List<ClashTests> GetClashTes();

    void OpenClashWindowToImportClash(string clashId, string clashName);

    ClashTestModel GetClashTestMetaData(string clashID);

    List<ClashResultModel> GetBatchClashResult(string clashID, int startIndex, int endIndex);
}
