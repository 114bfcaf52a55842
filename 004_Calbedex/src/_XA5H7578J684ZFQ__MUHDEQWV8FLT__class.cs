using System;
using System.Collections.Generic;

internal interface IClientFactory
{
    IModelClient CreateModelClient(AuthMethod authMethod);
    IAssetApiClient CreateViewClient(AuthMethod authMethod);
    IItemClient CreateItemClient(AuthMethod authMethod);
    IServerApiClient CreateLinkClient(AuthMethod authMethod);
    IAssetClient CreateAssetClient(AuthMethod authMethod);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IItemClient
{
    System.Collections.Generic.ICollection<PropertyItem> GetItems(string projectUuid, System.Nullable<int> limit, System.Nullable<int> offset);

    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PropertyItem>> GetItemsAsync(string projectUuid, System.Nullable<int> limit, System.Nullable<int> offset, System.Threading.CancellationToken cancellationToken);

    System.Collections.Generic.ICollection<PropertyItem> UpdateItems(string projectUuid, System.Collections.Generic.IEnumerable<PropertyItem> body, System.Nullable<bool> raiseOnConflict);

    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PropertyItem>> UpdateItemsAsync(string projectUuid, System.Collections.Generic.IEnumerable<PropertyItem> body, System.Nullable<bool> raiseOnConflict, System.Threading.CancellationToken cancellationToken);

    System.Collections.Generic.ICollection<PropertyItem> DeleteItems(string projectUuid, System.Collections.Generic.IEnumerable<string> body);

    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PropertyItem>> DeleteItemsAsync(string projectUuid, System.Collections.Generic.IEnumerable<string> body, System.Threading.CancellationToken cancellationToken);

    AccountEntry GetItem(string uuid);

    System.Threading.Tasks.Task<AccountEntry> GetItemAsync(string uuid, System.Threading.CancellationToken cancellationToken);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IAssetClient
{
    AccountEntry GetAsset(string uuid);

    System.Threading.Tasks.Task<AccountEntry> GetAssetAsync(string uuid, System.Threading.CancellationToken cancellationToken);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IModelClient
{
    System.Collections.Generic.ICollection<ModelItem> GetModels(string projectUuid, System.Nullable<int> limit, System.Nullable<int> offset);

    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ModelItem>> GetModelsAsync(string projectUuid, System.Nullable<int> limit, System.Nullable<int> offset, System.Threading.CancellationToken cancellationToken);

    System.Collections.Generic.ICollection<ModelItem> UpdateModels(string projectUuid, System.Collections.Generic.IEnumerable<ModelItem> body, System.Nullable<bool> raiseOnConflict);

    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<ModelItem>> UpdateModelsAsync(string projectUuid, System.Collections.Generic.IEnumerable<ModelItem> body, System.Nullable<bool> raiseOnConflict, System.Threading.CancellationToken cancellationToken);

    AccountEntry GetModel(string uuid);

    System.Threading.Tasks.Task<AccountEntry> GetModelAsync(string uuid, System.Threading.CancellationToken cancellationToken);
}

internal interface IWebViewHost
{
    void RegisterScriptBridge(string name, Func<string, object[], string> handler, Action<Action> dispatcher);
    void Reload();
    void ShowMessageBox(string title, string message, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxStyle style, Action onClose, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxRequest[] buttons);
    void ShowMessageBox(ErrorSink error);
    void ShowMessageBoxAsync(string title, string message, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxStyle style, Action onClose, TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxRequest[] buttons);
    TalbeZa.Core.SharedCommands.MessageBoxCommands.MessageBoxResult? ShowConfirmDialog(string title, string message, string confirmText, string cancelText, string alternativeText);
    IUploadSession GetApiStatus(ErrorFactory.FormattedError error);
    void ReportError(ErrorFactory.FormattedError error);
    void SetToolbarVisible(bool visible, bool animate);
    void ClearCache();
    DialogOutcome ShowDialog(string title, string message, DialogButtons buttons, MessageIcon icon);
    IConnectionProvider GetConnection();
}

public interface IConnectionProvider
{
    ProductQuery Connect(string url, nint windowHandle);
    ProductQuery Connect(string url, nint windowHandle, ModelSourceApp sourceApp);
    void Disconnect();
    System.Net.NetworkCredential GetCredentials();
}

public interface IHostServices
{
    IProjectRepository GetLogger();
    IProjectApi GetSettings();
    RpcClient GetRpcClient();
    IItemCatalog GetMessenger();
    IProjectRepository GetLoggerFor(ModelSourceApp sourceApp, string name);
}

public interface IAccountService
{
    HostResult<string> GetUserName(FileKey key);
    HostResult<string> FindUserName(string email);
    HostResult<List<CacheItem>> GetProjects();
    HostResult<List<CacheEntry>> GetCacheEntries();
    ModelLink GetAccountInfo(FileKey key);
    ModelLink GetAccountInfoByIdentity(IIdentityInfo identity);
    FileKey RegisterAccount(string name, long projectId);
}

internal interface IDataServiceSource
{
    HostResult<ProjectListResponse> GetProjectList();
    HostResult<Project> GetUserProfile();
    HostResult<string> GetUserName(FileKey key);
    HostResult<List<ItemRequest>> GetRoleList();
    HostResult<DownloadableFile> GetFileInfo(FileKey key);
    UploadTask CreateUploadTask(FileKey key, string fileName, long size, string checkSum, string folderId, string comment);
    HostResult<ExistingFileReference> GetDownloadUrl(FileKey key, string fileName, long version);
}
