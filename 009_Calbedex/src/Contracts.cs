/*
 * Declares the interfaces that plugin components are coded against, and no behaviour of its own.
 * Some contracts are built from others. IDeferredProvider<T> joins state access with refreshing,
 * and IDatedItem requires both a model source and an identity. IClientFactory builds each of its
 * five service clients from an AuthenticationScheme.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BaseClientService = Calbedex.Plugins.Core.Shared.Services.BaseClientService;
using BoxCommentLocationModel = Calbedex.Plugins.Core.Comments.Models.BoxCommentLocationModel;
using BoxPropertyDropdown = Calbedex.Plugins.Core.Client.Build.Models.BoxCad.BoxPropertyDropdown;
using CancelEventHandler = System.ComponentModel.CancelEventHandler;
using DeliveryType = Calbedex.Plugins.Core.Collab.Delivery.DeliveryType;
using KeyValueRpc_IdString = Calbedex.Plugins.Core.Client.Shared.Models.KeyValueRpc_IdString;
using KeyValueStringString = Calbedex.Plugins.Core.Client.Shared.Models.KeyValueStringString;
using NetworkCredential = System.Net.NetworkCredential;
using Plugin_AbstractData = Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData;
using PluginConfigKey = Calbedex.Plugins.Core.Config.PluginConfigKey;
using PluginWeb_DisciplineSelection = Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_DisciplineSelection;
using PluginWeb_FileMappingData = Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_FileMappingData;
using PluginWeb_PropertyChanges = Calbedex.Plugins.Core.Upload.RPC.Models.PluginWeb_PropertyChanges;
using PropertyValueForFile = Calbedex.Plugins.Core.Upload.RPC.Models.PropertyValueForFile;
using SizeToContent = System.Windows.SizeToContent;
using ValidationResult = FluentValidation.Results.ValidationResult;

internal interface IDisciplineSelectionUpdater
{
    /// <summary>
    /// The updated selection comes back as the return value, so callers should use that result
    /// rather than rely on the argument being changed.
    /// </summary>
    PluginWeb_DisciplineSelection UpdateDisciplines(PluginWeb_DisciplineSelection selection, List<PluginWeb_PropertyChanges> changes, List<KeyValueRpc_IdString> values);
}



internal interface IDeferredProvider<T> : IStateHolder, IRefreshable
{
    /// <summary>
    /// The new modifier hides the inherited IStateHolder.GetState. Calls made through this
    /// interface get a T, while calls made through IStateHolder still reach the base member.
    /// </summary>
    new T GetState();
}


internal interface IDatedItem : IModelSource, IIdentified
{
    DateTime GetDate();
}



internal interface IClientFactory
{
    /// <summary>
    /// Every factory method takes its own scheme argument, so one factory can build clients under
    /// different schemes per call.
    /// </summary>
    IDataClient CreateFirstClient(AuthenticationScheme scheme);
    IDocumentService CreateSecondClient(AuthenticationScheme scheme);
    IListClient CreateThirdClient(AuthenticationScheme scheme);
    IItemResourceClient CreateFourthClient(AuthenticationScheme scheme);
    IEntityClient CreateFifthClient(AuthenticationScheme scheme);
}















internal interface IRecordSource
{
    /// <summary>
    /// The return type is IStateHolder, so any IDeferredProvider&lt;T&gt; can be handed out here.
    /// </summary>
    IStateHolder GetRecord();
}


internal interface IChangeSink
{
    void ApplyChange(ElementNode node);
    void SetChangeKey(string key);
}



internal interface IIdentified
{
    OperationResult2 GetIdentity();
}

internal interface IAsyncProvider<T>
{
    Task<T> GetAsync();
}




internal interface IRefreshable
{
    void Refresh();
}





internal interface INamedItem
{
    string Name { get; }
    string Guid { get; }
}



/// <summary>
/// This is the only public interface in the file, and it makes all four members settable.
/// </summary>
public interface IDeliveryInfo
{
    string DeliveryName2 { get; set; }
    string DeliveryDescription { get; set; }
    DeliveryType DeliveryType2 { get; set; }
    List<string> Recipients { get; set; }
}



internal interface IActionQueue
{
    void Enqueue(string key, Action action);
    void EnqueueOnce(string key, Action action);
    void Flush();
}


