internal interface IDisciplineSelectionUpdater
{
    /// <summary>
    /// Returns a discipline selection built from the given selection plus the two change lists.
    /// </summary>
    Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection UpdateSelection(Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection p0, System.Collections.Generic.List<Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges> p1, System.Collections.Generic.List<Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString> p2);
}
