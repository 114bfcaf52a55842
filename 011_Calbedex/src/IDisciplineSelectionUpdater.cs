/// <summary>
/// Takes a discipline selection, the property changes received and the project's preset disciplines
/// as id-string pairs, and returns the resulting selection.
/// </summary>
internal interface IDisciplineSelectionUpdater
{
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection UpdateSelection(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection update, System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> receivedChanges, System.Collections.Generic.List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> projectPresetDisciplines);
}
