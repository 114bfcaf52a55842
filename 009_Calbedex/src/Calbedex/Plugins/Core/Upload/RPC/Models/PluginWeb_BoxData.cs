/*
 * Builds the box details sent over RPC, either from a box property filter or from an attachment
 * plus host services. GetDefault gives an empty record. Folder id -1 means no folder, and in that
 * case Path falls back to a string-table entry. The attachment route looks up the status property
 * definition and the permission entry that matches it. It uses them to find the selected status id
 * and to build the status dropdown.
 */
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_BoxData
    {
        private string boxName = string.Empty;

        private Identifier2? masterId;

        /// <summary>
        /// Before any factory runs, a new instance starts with folder id -1 and string-table path
        /// and version text, which matches the no-folder case used below.
        /// </summary>
        private Identifier2? folderId = (Identifier2)(-1L);

        private string path = StringTable.GetString(1874077234);

        private string version = StringTable.GetString(1874084253);

        private bool statusCodeRequired;

        private Identifier2? selectedStatusId;

        private BoxPropertyDropdown statusDropdown;

        public PluginWeb_BoxData()
        {
        }

        /// <summary>
        /// Every other field is copied from a getter on the filter. StatusCodeRequired comes from
        /// the lock flag and SelectedStatusId from the parent id.
        /// </summary>
        public static PluginWeb_BoxData From(BoxPropertyFilter boxFile)
        {
            PluginWeb_BoxData pluginWeb_BoxData = new PluginWeb_BoxData
            {
                BoxName = (boxFile.GetCode() ?? string.Empty)
            };
            // ReviewDate supplies the folder id. A null value gives FolderId -1 and, like an
            // explicit -1, the string-table path.
            Identifier2? reviewDate = boxFile.ReviewDate;
            pluginWeb_BoxData.FolderId = reviewDate ?? (Identifier2)(-1L);
            pluginWeb_BoxData.Path = (!reviewDate.HasValue || (long)reviewDate.Value == -1L) ? StringTable.GetString(1874077234) : boxFile.GetReference();
            pluginWeb_BoxData.MasterId = boxFile.GetUserSiteId();
            pluginWeb_BoxData.Version = boxFile.GetNotes();
            pluginWeb_BoxData.SelectedStatusId = boxFile.GetParentId();
            pluginWeb_BoxData.StatusCodeRequired = boxFile.GetIsLocked();
            pluginWeb_BoxData.StatusDropdown = boxFile.GetSecondaryDropdown();
            return pluginWeb_BoxData;
        }

        public static PluginWeb_BoxData From(Attachment boxFile, IHostServices boxData)
        {
            // Takes the first definition whose id is -988. StatusFile is then the first permission
            // entry whose site-user id equals that definition's id. If no definition is found, the
            // comparison is made against null instead of an id.
            PropertyDefinition statusDefinition = boxData?.GetItems()?.FirstOrDefault((PropertyDefinition e) => ((long?)e?.GetId()) == -988L);
            IFileInfo statusFile = boxFile?.GetPermissions()?.FirstOrDefault((IFileInfo e) => ((long?)e?.GetSiteUserId()) == ((long?)statusDefinition?.GetId()));
            PluginWeb_BoxData pluginWeb_BoxData = new PluginWeb_BoxData { BoxName = (boxFile?.GetName() ?? string.Empty) };
            pluginWeb_BoxData.FolderId = (Identifier2)(boxFile?.GetFolderId() ?? -1L);
            // A null attachment gives a null Path but FolderId -1. Folder id -1 selects the
            // string-table path, and any other id, such as 42, uses the attachment's own
            // GetPath().
            pluginWeb_BoxData.Path = (boxFile == null || (long?)boxFile.GetFolderId() != -1L) ? (boxFile?.GetPath()) : StringTable.GetString(1874077234);
            pluginWeb_BoxData.MasterId = boxFile?.GetUserSiteId();
            pluginWeb_BoxData.Version = boxFile?.GetVersion();
            Identifier2? selectedStatusId;
            // The status id is parsed from the key of the status entry's key-value pair. A missing
            // entry or key, or text that does not parse, leaves SelectedStatusId null.
            if (!Identifier2.TryParse(statusFile?.GetKeyValue()?.Key, out Identifier2 statusId))
            {
                selectedStatusId = null;
            }
            else
            {
                selectedStatusId = statusId;
            }
            pluginWeb_BoxData.SelectedStatusId = selectedStatusId;
            // This is true only when host services are supplied and report themselves available.
            pluginWeb_BoxData.StatusCodeRequired = ((boxData != null) && boxData.IsAvailable());
            // The definition and the entry may each be null here, and both are passed on
            // unchanged.
            pluginWeb_BoxData.StatusDropdown = DropdownHelpers.BuildDropdown(statusDefinition, statusFile);
            return pluginWeb_BoxData;
        }

        /// <summary>
        /// This differs from a freshly constructed instance: Path is null instead of the
        /// string-table path, and MasterId is -1 instead of null.
        /// </summary>
        public static PluginWeb_BoxData GetDefault()
        {
            PluginWeb_BoxData pluginWeb_BoxData = new PluginWeb_BoxData
            {
                BoxName = string.Empty,
                FolderId = (Identifier2)(-1L),
                Path = null,
                MasterId = (Identifier2)(-1L),
                Version = StringTable.GetString(1874084253)
            };
            pluginWeb_BoxData.SelectedStatusId = null;
            pluginWeb_BoxData.StatusCodeRequired = false;
            pluginWeb_BoxData.StatusDropdown = null;
            return pluginWeb_BoxData;
        }

        /// <summary>
        /// BoxName is the only property that carries a DataMember attribute, and it is marked not
        /// required.
        /// </summary>
        [DataMember(IsRequired = false)]
        public string BoxName
        {
            get

            { return boxName; }

            set

            { boxName = value; }
        }

        public Identifier2? MasterId
        {
            get

            { return masterId; }

            set

            { masterId = value; }
        }

        public Identifier2? FolderId
        {
            get

            { return folderId; }

            set

            { folderId = value; }
        }

        public string Path
        {
            get

            { return path; }

            set

            { path = value; }
        }

        public string Version
        {
            get

            { return version; }

            set

            { version = value; }
        }

        public bool StatusCodeRequired
        {
            get

            { return statusCodeRequired; }

            set

            { statusCodeRequired = value; }
        }

        public Identifier2? SelectedStatusId
        {
            get

            { return selectedStatusId; }

            set

            { selectedStatusId = value; }
        }

        public BoxPropertyDropdown StatusDropdown
        {
            get

            { return statusDropdown; }

            set

            { statusDropdown = value; }
        }
    }
}
