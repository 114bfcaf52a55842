using System;
using System.Collections.Generic;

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
