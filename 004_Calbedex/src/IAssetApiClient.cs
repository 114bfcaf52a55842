using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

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
