using System.Collections.Generic;

internal interface IProjectQueryService
{
    Result2<UserGroupInfo> GetProjects();
    Result2<FilterSet> GetFilterSets();
    Result2<string> GetDisplayName(Identifier identifier);
    Result2<List<StoredItem>> GetCategories();
    Result2<ModelSet> GetDetails(Identifier identifier);
    Outcome CreateRecord(Identifier identifier, string name, long id, string firstValue, string secondValue, string thirdValue);
    Result2<FileOptionSetting> GetRecords(Identifier identifier, string name, long id);
}
