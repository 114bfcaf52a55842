using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public interface IProjectDataSource
{
    List<IIssueRecord> GetIssues();
    IIssueRecord GetIssue(Identifier2 id);
    List<FolderRecord> GetTags();
    List<Attachment> GetComments(long issueId);
    IDisplayOptions GetDisplayOptions(long projectId);
    ConversionOptions GetCurrentUser();
    IIssueRecord GetSelectedIssue();
    SyncState GetFilter();
    Identifier2 CreateIssue(Identifier2 id, string title);
    void DeleteIssue(Identifier2 id);
    ItemCollectionHolder GetItemCollection(long projectId, List<ExportOptions2> options);
    ItemGroup GetPriorities(long projectId, List<ExportRequest> requests);
    void UpdateIssue(Identifier2 id, ViewFlags flags, List<TraceRecord> records, long projectId);
    ReportOptions GetIssueHistory(Identifier2 id, List<ExportOptions> options);
    ExportResultCode GetRelatedIssues(Identifier2 id, List<long> ids);
}
