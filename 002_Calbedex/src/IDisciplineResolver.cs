#pragma warning disable
#nullable disable

internal interface IDisciplineResolver {
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection ResolveDiscipline(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection p0, System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> p1, System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString> p2);
}
