using Calbedex.Plugins.Core.Shared.Services;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IItemsApiClient
{
    ICollection<ItemRecord> GetItemsPage(string projectId, int? offset, int? limit);
    Task<ICollection<ItemRecord>> GetItemsPageAsync(string projectId, int? offset, int? limit, CancellationToken cancellationToken);
    ICollection<ItemRecord> UpdateItems(string projectId, IEnumerable<ItemRecord> items, bool? overwrite);
    Task<ICollection<ItemRecord>> UpdateItemsAsync(string projectId, IEnumerable<ItemRecord> items, bool? overwrite, CancellationToken cancellationToken);
    ICollection<ItemRecord> DeleteItems(string projectId, IEnumerable<string> itemIds);
    Task<ICollection<ItemRecord>> DeleteItemsAsync(string projectId, IEnumerable<string> itemIds, CancellationToken cancellationToken);
    ApiResult GetItemResult(string projectId);
    Task<ApiResult> GetItemResultAsync(string projectId, CancellationToken cancellationToken);
}

[System.CodeDom.Compiler.GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface ITransformClient
{
    TransformPayload Transform(TransformPayload payload);
    Task<TransformPayload> TransformAsync(TransformPayload payload, CancellationToken cancellationToken);
}

public interface IClientSession : IDisposable
{
    void AddSessionEndedHandler(EventHandler handler);
    void RemoveSessionEndedHandler(EventHandler handler);
    string GetServerAddress();
    void SubmitRequest(RequestBody body, string path, RequestOptions options);
    void GetClientService<ClientServiceType>(Action<ClientServiceType> action) where ClientServiceType : BaseClientService, new();
    void ClearCache();
    void RegisterCommands<ServiceCommandsType>(ServiceCommandsType commands) where ServiceCommandsType : CommandModule;
    void SetBaseAddress(Uri address);
    void Connect();
    bool IsAuthenticated();
    IntPtr GetWindowHandle();
    void SetWindowHandle(IntPtr handle);
}

public interface IViewerHost : IClientContext
{
    PanelHost GetPanelHost();
    ISessionServices GetSessionServices();
    SettingsRepository GetSettingsRepository();
    SessionRepository GetSessionRepository();
    void AddProgressChangedHandler(EventHandler<ProgressEventArgs> handler);
    void RemoveProgressChangedHandler(EventHandler<ProgressEventArgs> handler);
    void AddViewClosedHandler(EventHandler<EventArgs> handler);
    void RemoveViewClosedHandler(EventHandler<EventArgs> handler);
    void AddSelectionChangedHandler(EventHandler<SelectionEventArgs> handler);
    void RemoveSelectionChangedHandler(EventHandler<SelectionEventArgs> handler);
    void Initialize();
    void ApplyViewMode(ViewMode mode);
    void ClearViewMode(ViewMode mode);
    void ShutdownHost();
}
