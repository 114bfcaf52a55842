/*
 * Database gateway that returns results wrapped in ServiceResult for several mapping types, names
 * and list entries, looking most of them up by RecordKey. CreateRecord builds a record from a key,
 * name, project id, code, description and category.
 */
using System.Collections.Generic;

internal interface IDatabaseGateway
{
    ServiceResult<SpaceMapping> GetSettingsResult();
    ServiceResult<WallMapping> GetRoomsResult();
    ServiceResult<string> GetNameResult(RecordKey key);
    ServiceResult<List<ListEntry>> GetListResult();
    ServiceResult<CeilingMapping> GetEntityResult(RecordKey key);
    RecordResult CreateRecord(RecordKey key, string name, long projectId, string code, string description, string category);
    ServiceResult<ColumnMapping> GetMappingResult(RecordKey key, string name, long projectId);
}
