/*
 * Dataset lookup contract: it resolves names by key or code, lists groups and records, fetches
 * payloads by key or by document, and finds a key from a name and project id.
 */
using System.Collections.Generic;

public interface IDatasetService
{
    ServiceResult<string> GetNameResult(RecordKey key);
    ServiceResult<string> GetNameByCode(string code);
    ServiceResult<List<DatasetGroup>> GetGroupsResult();
    ServiceResult<List<DatasetRecord>> GetRecordsResult();
    QueryResult GetPayload(RecordKey key);
    QueryResult GetPayload(IDocumentInfo document);
    RecordKey LookupKey(string name, long projectId);
}
