using System.Collections.Generic;

public interface IProjectDataService
{
    Result2<string> GetDisplayName(Identifier identifier);
    Result2<string> GetNameByKey(string key);
    Result2<List<ValueBinding>> GetAllCategories();
    Result2<List<FileSource>> GetAllLevels();
    OperationResult2 GetDetails(Identifier identifier);
    OperationResult2 UploadFile(IUploadTarget target);
    Identifier CreateEntry(string name, long parentId);
}

public interface IUploadTarget
{
    long GetTargetId();
    void SetTargetId(long targetId);
    string GetTargetName();
    void SetTargetName(string targetName);
    string GetTargetGuid();
    void SetTargetGuid(string targetGuid);
}

internal interface IUserSessionProvider
{
    RenderOptions GetRenderOptions();
}

internal interface IItemProvider
{
    OperationResult2 GetPrimaryItem();
    OperationResult2 GetSecondaryItem();
    OperationResult2 GetTertiaryItem();
}

internal interface IRecordReader : IOutputProvider
{
    ExportRecord GetRecordInfo();
    FileSource GetRecordBody();
    bool HasRecord();
    long GetRecordId();
}

internal interface IOutputProvider
{
    OperationResult2 GetOutputA();
    OperationResult2 GetOutputB();
    OperationResult2 GetOutputC();
    OperationResult2 GetOutputD();
}

internal interface IPermissionProvider : IModelSource, IItemProvider
{
    string GetRole();
    bool CanView();
    bool CanEdit();
    bool HasValidExtensions();
}

internal interface IModelSource
{
    Identifier GetIdentifier();
    string GetHash();
    string GetPath();
}

internal interface IDocumentLookup
{
    Identifier FindDocument(string name, long projectId);
}

internal interface ISettingsStore
{
    void SetSetting(string key, ModelIdentity value);
    ModelIdentity GetSetting(string key);
    void RemoveSetting(string key);
}
