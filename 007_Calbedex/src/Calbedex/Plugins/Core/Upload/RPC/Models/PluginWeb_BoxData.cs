/*
 * Builds box data objects in one of three ways: from a CadBoxFilter, from a property value plus an
 * item collector, or as a default. All three use -1 as the folder id when no folder is known. In
 * that case Path takes the same resource string as the property default instead of the source's
 * path. The builders share no state, and each returns a new instance.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_BoxData
    {
        public PluginWeb_BoxData()
        {
        }

        [DataMember(IsRequired = false)]
        public string BoxName { get; set; } = string.Empty;

        public EntityId? MasterId { get; set; }

        public EntityId? FolderId { get; set; } = (EntityId)(-1L);

        public string Path { get; set; } = ResourceStringLoader.LookupString(1372573737);

        public string Version { get; set; } = ResourceStringLoader.LookupString(1372567533);

        public bool StatusCodeRequired { get; set; }

        public EntityId? SelectedStatusId { get; set; }

        public BoxPropertyDropdown StatusDropdown { get; set; }

        public static PluginWeb_BoxData From(CadBoxFilter boxFile)
        {
            // A missing Deadline becomes -1, which then sets Path to the default resource string
            // below.
            EntityId? folderId = boxFile.Deadline ?? (EntityId)(-1L);
            return new PluginWeb_BoxData
            {
                BoxName = boxFile.GetDescription() ?? string.Empty,
                FolderId = folderId,
                Path = (long?)folderId == -1L ? ResourceStringLoader.LookupString(1372573737) : boxFile.GetTag(),
                MasterId = boxFile.GetStartDate(),
                Version = boxFile.GetOwner(),
                SelectedStatusId = boxFile.GetReviewDate(),
                StatusCodeRequired = boxFile.GetIsEnabled(),
                StatusDropdown = boxFile.GetSecondaryDropdown()
            };
        }

        public static PluginWeb_BoxData From(BoxPropertyValue boxFile, IItemCollector boxData)
        {
            // Takes the first collected item whose user is -988. A null item or null user counts
            // as 0, so it never matches.
            IFileNode boxStatus = boxData?.GetItems()?.FirstOrDefault(e => ((long?)e?.GetUser()).GetValueOrDefault() == -988L);
            // Matches the copied items to that status item by user. If no status item was found,
            // the right side is null, so the first item with a null user (or a null item) matches.
            IDisplayInfo statusDropdown = boxFile?.CopyItems()?.FirstOrDefault(e => ((long?)e?.GetUser()) == ((long?)boxStatus?.GetUser()));
            // A null boxFile gives FolderId -1 but a null Path, because comparing null with -1 is
            // false. SelectedStatusId stays null when the key is missing or does not parse.
            PluginWeb_BoxData boxDataResponse = new PluginWeb_BoxData()
            {
                BoxName = boxFile?.GetName() ?? string.Empty,
                FolderId = (EntityId)(boxFile?.GetFolderId() ?? -1L),
                Path = boxFile?.GetFolderId() == -1L ? ResourceStringLoader.LookupString(1372573737) : boxFile?.GetPath(),
                MasterId = boxFile?.GetStartDate(),
                Version = boxFile?.GetVersion(),
                SelectedStatusId = EntityId.TryParse(statusDropdown?.GetKeyValue()?.Key, out var result) ? result : (EntityId?)null,
                StatusCodeRequired = boxData?.HasChanges() ?? false,
                StatusDropdown = DropdownHelpers.ToDropdown(boxStatus, statusDropdown)
            };
            return boxDataResponse;
        }

        /// <summary>
        /// Unlike the property defaults, Path is null here and MasterId is -1.
        /// </summary>
        public static PluginWeb_BoxData GetDefault()
        {
            var defaultBoxData = new PluginWeb_BoxData()
            {
                BoxName = string.Empty,
                FolderId = (EntityId)(-1L),
                Path = null,
                MasterId = (EntityId)(-1L),
                Version = ResourceStringLoader.LookupString(1372567533),
            };

            EntityId? defaultSelectedStatusId = null;
            defaultBoxData.SelectedStatusId = defaultSelectedStatusId;
            defaultBoxData.StatusCodeRequired = false;
            defaultBoxData.StatusDropdown = null;

            return defaultBoxData;
        }
    }
}
