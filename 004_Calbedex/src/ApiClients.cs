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



