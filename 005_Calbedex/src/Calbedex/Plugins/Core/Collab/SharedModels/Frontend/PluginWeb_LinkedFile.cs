/*
 * Wraps a linked-file model for the web frontend. It exposes the assembly id, title and updated
 * date as strings, the discipline id, whether the current user may remove the file, and a status
 * fixed at construction.
 */
namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
    public class PluginWeb_LinkedFile
    {
        private readonly ILinkedFileModel _linkedFile;

        public LinkedFileStatus Status;
        public bool IsSelected { get; set; }

        public PluginWeb_LinkedFile(ILinkedFileModel linkedFile)
        {
            _linkedFile = linkedFile;

            var isNotSync = _linkedFile.GetLocalState().IsValid() &&
                !_linkedFile.GetLocalState().IsCurrent();

            // The status is chosen as follows. If the local state is valid but not current, a
            // downloaded file gives Unknown and one not downloaded gives Downloaded. Otherwise, a
            // downloaded file gives Unsynchronized and one not downloaded gives Synchronized.
            this.Status = isNotSync ? (_linkedFile.IsDownloadedLocal() ? LinkedFileStatus.Unknown : LinkedFileStatus.Downloaded)
                          : _linkedFile.IsDownloadedLocal() ? LinkedFileStatus.Unsynchronized : LinkedFileStatus.Synchronized;
        }

        public string FileId => _linkedFile.GetAssembly().GetId().ToString();
        public string Name => _linkedFile.GetAssembly().GetTitle();
        public string UpdatedDate => _linkedFile.GetAssembly().GetUpdatedDate().ToString();

        /// <summary>
        /// These are fixed literal text, not read from the linked file.
        /// </summary>
        public string Title => "Title";
        public string ActiveView => "ActiveView";

        public string DisciplineId => _linkedFile.GetDisciplineId().ToString();

        public bool CanRemove => _linkedFile.GetLocalState().CanCurrentUserDelete();

    }
}
