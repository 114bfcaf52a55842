/// <summary>
/// Creates a package session from a token replacer, sheet options, request states and a batch size.
/// </summary>
internal interface IPackageBuilder {
    PackageSession CreateSession(TokenReplacer replacer, System.Collections.Generic.List<SheetExportOptions> sheets, System.Collections.Generic.List<RequestState> requests, int batchSize);
}
