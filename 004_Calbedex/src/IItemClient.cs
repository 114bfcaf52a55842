using System;
using System.Collections.Generic;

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
