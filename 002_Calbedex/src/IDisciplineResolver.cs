#pragma warning disable
#nullable disable

internal interface IDisciplineResolver {
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection ResolveDiscipline(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection disciplineSelection, System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> spaceObjectChanges, System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.KeyValueRPC_IDString> uploadConfigs);
}
