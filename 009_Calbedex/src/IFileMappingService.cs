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
/// BuildPropertyDropdown takes a nullable id, so a dropdown can be built with no item selected.
/// </summary>
internal interface IFileMappingService
{
    List<PluginWeb_FileMappingData> GetFileMappings(FileMappingBundle bundle);
    SourceDescriptor MapFile(PluginWeb_FileMappingData mapping);
    BoxPropertyDropdown BuildPropertyDropdown(NameRegistry registry, FileMappingIndex index, string name, long? id, List<ICalbedexUser> users);
}
