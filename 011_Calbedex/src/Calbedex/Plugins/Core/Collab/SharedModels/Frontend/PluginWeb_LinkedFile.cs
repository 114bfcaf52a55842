using Autodesk.Revit.DB;
using Calbedex.Plugins.Core.Collab.Download.Models;
using Calbedex.Plugins.Core.Collab.SharedModels.Revit;

namespace Calbedex.Plugins.Core.Collab.SharedModels.Frontend
{
    /// <summary>
    /// Represents a linked file.
    /// This class defines properties that are directly accessible by the client and aren't serialized.
    /// Properties are named by case that is more common to web-clients.
    /// </summary>
    public class PluginWeb_LinkedFile
    {
        /// <summary>
        /// The file-related properties below read through this reference on each access, so they
        /// reflect its current state rather than a snapshot.
        /// </summary>
        private readonly CollabLinkedFile _linkedFile;

        /// <summary>
        /// Constructor for PluginWeb_LinkedFile.
        /// </summary>
        /// <param name="linkedFile">The linked file to be transformed into frontend format.</param>
        public PluginWeb_LinkedFile(CollabLinkedFile linkedFile)
        {
            // Must be assigned before Status is computed, since every status check reads this
            // field.
            _linkedFile = linkedFile;

            // Calculate status after all readonly fields are set
            bool hasEditingStatus = _linkedFile.Metadata().IsUpdated() && !_linkedFile.Metadata().IsConflicted();
            // Editing needs metadata that is updated and not conflicted; the ignored flag then
            // picks the Ignored variant. Updated plus conflicted falls back to Ignored or None.
            Status = hasEditingStatus
                ? (_linkedFile.IsIgnored() ? BoxCommentLinkedFileStatus.EditingIgnored : BoxCommentLinkedFileStatus.Editing)
                : (_linkedFile.IsIgnored() ? BoxCommentLinkedFileStatus.Ignored : BoxCommentLinkedFileStatus.None);
        }

        /// <summary>
        /// Gets the unique identifier for the linked file.
        /// </summary>
        public string FileId => _linkedFile.ExternalFileReference().LinkedFileId().ToString();

        /// <summary>
        /// Gets the name of the linked file.
        /// </summary>
        public string Name => _linkedFile.ExternalFileReference().ExternalFilePath();

        /// <summary>
        /// Gets the last updated date as a string.
        /// </summary>
        public string UpdatedDate => _linkedFile.ExternalFileReference().UpdatedDate().ToString();

        /// <summary>
        /// Gets or sets a value indicating whether the linked file is selected.
        /// </summary>
        public bool IsSelected { get; set; }

        /// <summary>
        /// Gets the title of the linked file.
        /// </summary>
        public string Title => "TODO: Implement.";

        /// <summary>
        /// Gets the active view of the linked file.
        /// </summary>
        public string ActiveView => "TODO: Implement.";

        /// <summary>
        /// Gets the discipline ID of the linked file.
        /// </summary>
        public string DisciplineId => _linkedFile.DisciplineId().ToString();

        /// <summary>
        /// Gets a value indicating whether the linked file can be removed.
        /// </summary>
        public bool CanRemove => _linkedFile.Metadata().CanDelete();

        /// <summary>
        /// Gets or sets the status of the linked file.
        /// </summary>
        public BoxCommentLinkedFileStatus Status;
    }
}
