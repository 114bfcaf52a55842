using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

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
