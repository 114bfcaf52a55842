#pragma warning disable
#nullable disable

internal interface IImportService {
    System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCADFile> ImportFiles(System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueStringString> p0, bool p1, string p2, int? p3, int p4);
    Calbedex.Plugins.Core.RPC.ValidationResult ValidateFiles(System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCADFile> p0, System.Collections.Generic.List<string> p1, int p2, bool p3);
}
