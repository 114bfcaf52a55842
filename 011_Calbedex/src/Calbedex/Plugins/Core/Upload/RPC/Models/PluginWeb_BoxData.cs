/*
 * Carries one box file's upload details to the web side: name, folder id and path, master id,
 * version and status selection. Three static factories fill it: from a local BoxFile, from a
 * ConnectedDocument with its BoxData, or with fixed defaults. A folder id of -1 is handled like
 * having no folder, and the path is then left empty.
 */
using System.Linq;
using System.Runtime.Serialization;
using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
using Calbedex.Plugins.Core.Upload.RPC;
using Calbedex.Plugins.Core.Upload.RPC.Models;
using PelriDex.Models;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    public class PluginWeb_BoxData
    {
        private string boxName = string.Empty;
        private EntityId? masterId;
        /// <summary>
        /// Starts at -1, the same fallback that both From methods and GetDefault use when no folder
        /// is known.
        /// </summary>
        private EntityId? folderId = (EntityId)(-1L);
        private string path = "";
        private string version = "1";
        private bool statusCodeRequired;
        private EntityId? selectedStatusId;
        private BoxPropertyDropdown statusDropdown;

        [DataMember(IsRequired = false)]
        public string BoxName
        {
            get => this.boxName;
            set
            {
                this.boxName = value;
            }
        }

        public EntityId? MasterId
        {
            get => this.masterId;
            set
            {
                this.masterId = value;
            }
        }

        public EntityId? FolderId
        {
            get => this.folderId;
            set
            {
                this.folderId = value;
            }
        }

        public string Path
        {
            get => this.path;
            set
            {
                this.path = value;
            }
        }

        public string Version
        {
            get => this.version;
            set
            {
                this.version = value;
            }
        }

        public bool StatusCodeRequired
        {
            get => this.statusCodeRequired;
            set
            {
                this.statusCodeRequired = value;
            }
        }
        public EntityId? SelectedStatusId
        {
            get => this.selectedStatusId;
            set
            {
                this.selectedStatusId = value;
            }
        }

        public BoxPropertyDropdown StatusDropdown
        {
            get => this.statusDropdown;
            set
            {

                this.statusDropdown = value;
            }
        }

        /// <summary>
        /// Reads each value through the BoxFile upload helpers. A null ParentFolderId becomes -1.
        /// GetNamedPath is called only when the parent id is neither null nor -1, so ParentFolderId
        /// -1 gives FolderId -1 and Path "".
        /// </summary>
        public static PluginWeb_BoxData From(BoxFile boxFile)
        {
            return new PluginWeb_BoxData()
            {
                BoxName = boxFile.UploadFileName() ?? string.Empty,
                FolderId = boxFile.ParentFolderId ?? (EntityId)(-1L),
                Path = boxFile.ParentFolderId == null || (long?)boxFile.ParentFolderId == -1L ? "" : boxFile.GetNamedPath(),

                MasterId = boxFile.UploadFileMasterId(),
                Version = boxFile.UploadFileVersion(),
                SelectedStatusId = boxFile.UploadFileSelectedStatusId(),
                StatusCodeRequired = boxFile.UploadFileStatusCodeRequired(),
                StatusDropdown = boxFile.UploadFileStatusDropdown(),
            };
        }

        public static PluginWeb_BoxData From(ConnectedDocument boxFile, BoxData boxData)
        {
            // Takes the first non-null project whose ProjectId equals -988. The result is null
            // when BoxData, its Projects list or a matching project is missing.
            IConnectionInfo selectedProject = boxData?.Projects?.FirstOrDefault(e => e != null && (long)e.ProjectId == -988L);
            // Picks the status that belongs to that project by comparing both ids as nullable
            // longs. If no project was found, only a null entry or a status with a null project id
            // can match.
            BoxStatus activeStatus = boxFile?.BoxStatuses?.FirstOrDefault(p => (long?)(p?.ProjectId) == (long?)(selectedProject?.ProjectId));
            // Every read is null-conditional. With a null document the name is empty, FolderId is
            // -1, and Path, MasterId and Version are null. Unlike the BoxFile overload, Path here
            // is null rather than empty when NamedPath is null. SelectedStatusId is null if the
            // status key is missing or does not parse.
            return new PluginWeb_BoxData()
            {
                BoxName = boxFile?.FileName ?? string.Empty,
                FolderId = (EntityId)(boxFile?.NamedFolderId ?? -1L),

                Path = boxFile != null && boxFile.NamedFolderId == -1L ? "" : boxFile?.NamedPath,

                MasterId = boxFile?.Id,
                Version = boxFile?.LatestBoxVersionNumber,
                SelectedStatusId = EntityId.TryParse(activeStatus?.Status?.Key, out EntityId result) ? result : (EntityId?)null,
                StatusCodeRequired = boxData?.StatusCodeRequired ?? false,
                StatusDropdown = BoxPropertyDropdown.From(selectedProject, activeStatus),
            };
        }
        /// <summary>
        /// Placeholder with MasterId -1 and Path null, not the empty string that the field starts
        /// with.
        /// </summary>
        public static PluginWeb_BoxData GetDefault() => new PluginWeb_BoxData()
        {
            BoxName = string.Empty,
            FolderId = (EntityId)(-1L),
            Path = null,
            MasterId = (EntityId)(-1L),
            Version = "1",
            SelectedStatusId = null,
            StatusCodeRequired = false,
            StatusDropdown = null

        };
    }
}
