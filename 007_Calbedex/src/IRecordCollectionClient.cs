#pragma warning disable 1591

[System.CodeDom.Compiler.GeneratedCodeAttribute("NSwag", "14.0.2.0 (NJsonSchema v11.0.0.0 (Newtonsoft.Json v13.0.0.0))")]
internal interface IRecordCollectionClient {
    System.Collections.Generic.ICollection<SiteRight> GetPage(string dbId, System.Nullable<int> skip, System.Nullable<int> count);

    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SiteRight>> GetPageAsync(string dbId, System.Nullable<int> skip, System.Nullable<int> count, System.Threading.CancellationToken cancellationToken);

    System.Collections.Generic.ICollection<SiteRight> UpdateRecords(string dbId, System.Collections.Generic.IEnumerable<SiteRight> records, System.Nullable<bool> includeParameterDefinition);

    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SiteRight>> UpdateRecordsAsync(string dbId, System.Collections.Generic.IEnumerable<SiteRight> records, System.Nullable<bool> includeParameterDefinition, System.Threading.CancellationToken cancellationToken);

    System.Collections.Generic.ICollection<SiteRight> DeleteRecords(string dbId, System.Collections.Generic.IEnumerable<string> names);

    System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SiteRight>> DeleteRecordsAsync(string dbId, System.Collections.Generic.IEnumerable<string> names, System.Threading.CancellationToken cancellationToken);

    ProjectInfo GetRecord(string dbId);

    System.Threading.Tasks.Task<ProjectInfo> GetRecordAsync(string dbId, System.Threading.CancellationToken cancellationToken);
}

#pragma warning restore 1591
