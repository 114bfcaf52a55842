using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IFolderApiClient
{
	ICollection<FolderDto> GetFolders(string projectId, int? offset, int? limit);

	Task<ICollection<FolderDto>> GetFoldersAsync(string projectId, int? offset, int? limit, CancellationToken cancellationToken);

	ICollection<FolderDto> UpdateFolders(string projectId, IEnumerable<FolderDto> folders, bool? replace);

	Task<ICollection<FolderDto>> UpdateFoldersAsync(string projectId, IEnumerable<FolderDto> folders, bool? replace, CancellationToken cancellationToken);

	AccountEntry GetFolder(string id);

	Task<AccountEntry> GetFolderAsync(string id, CancellationToken cancellationToken);
}

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IBulkApiClient
{
	BulkRequest SubmitBulk(BulkRequest request);

	Task<BulkRequest> SubmitBulkAsync(BulkRequest request, CancellationToken cancellationToken);
}

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IAssetApiClient
{
	ICollection<AssetDto> GetAssets(string projectId);

	Task<ICollection<AssetDto>> GetAssetsAsync(string projectId, CancellationToken cancellationToken);

	ICollection<AssetDto> UpdateAssets(string projectId, IEnumerable<AssetDto> assets, bool? replace);

	Task<ICollection<AssetDto>> UpdateAssetsAsync(string projectId, IEnumerable<AssetDto> assets, bool? replace, CancellationToken cancellationToken);

	AccountEntry GetAsset(string id);

	Task<AccountEntry> GetAssetAsync(string id, CancellationToken cancellationToken);
}

[GeneratedCode("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IServerApiClient
{
	ICollection<AccountEntry> GetItems(bool? includeAll);

	Task<ICollection<AccountEntry>> GetItemsAsync(bool? includeAll, CancellationToken cancellationToken);

	AccountEntry AddItem(AccountEntry item);

	Task<AccountEntry> AddItemAsync(AccountEntry item, CancellationToken cancellationToken);

	AccountEntry GetItemByName(string name);

	Task<AccountEntry> GetItemByNameAsync(string name, CancellationToken cancellationToken);

	AccountEntry UpdateItem(string name, AccountEntry item);

	Task<AccountEntry> UpdateItemAsync(string name, AccountEntry item, CancellationToken cancellationToken);

	void DeleteItem(string name);

	Task DeleteItemAsync(string name, CancellationToken cancellationToken);

	AccountEntry GetDefault();

	Task<AccountEntry> GetDefaultAsync(CancellationToken cancellationToken);
}
