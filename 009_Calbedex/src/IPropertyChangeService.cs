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

/// <summary>
/// Converts between dictionary and key/value forms of file properties and compares them.
/// FindChanges and FindRemovals both take the original first and the current second; swapping them
/// reverses the result.
/// </summary>
internal interface IPropertyChangeService
{
    List<KeyValueRpc_IdString> ToKeyValueList(Dictionary<string, string> values);
    /// <summary>
    /// Returns per-change results through the out parameter as well as an overall pass/fail.
    /// </summary>
    bool TryValidate(List<PluginWeb_PropertyChanges> changes, out List<ValidationResult> results);
    Dictionary<string, string> ToDictionary(List<KeyValueRpc_IdString> values);
    List<PropertyValueForFile> ToFilePropertyValues(List<PluginWeb_PropertyChanges> changes);
    bool AreEquivalent(Dictionary<string, string> first, Dictionary<string, string> second);
    List<Identifier2> FindChanges(Dictionary<string, string> original, Dictionary<string, string> current);
    List<KeyValueRpc_IdString> ToKeyValueListFromItems(List<BoxProperty> items);
    List<Identifier2> FindRemovals(Dictionary<string, string> original, Dictionary<string, string> current);
}
