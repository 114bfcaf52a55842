using System;
using System.Collections.Generic;

[System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IAssetClient
{
    AccountEntry GetAsset(string uuid);

    System.Threading.Tasks.Task<AccountEntry> GetAssetAsync(string uuid, System.Threading.CancellationToken cancellationToken);
}
