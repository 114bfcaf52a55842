namespace Calbedex.Plugins.Core.Upload.RPC.Commands
{
    using System.Collections.Generic;

    using Calbedex.Plugins.Core.Client.Build.Models.BoxCad;
    using Calbedex.Plugins.Core.Upload.RPC.Models;

    /// <summary>
    /// The commands used by the file mapping.
    /// </summary>
    [RpcCommand]
    internal class FileMappingServiceCommands : PluginCommands, ICommitter<List<PluginWeb_FileMappingData>, PluginWeb_FileMappingContext>
    {
        /// <summary>
        /// The page drives the mapping flow through Initialize, CanCommit and Commit, all delegated
        /// to this uploader.
        /// </summary>
        private readonly FileMappingUploader _instance;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileMappingServiceCommands"/> class.
        /// </summary>
        /// <param name="instance">Service Window instance.</param>
        internal FileMappingServiceCommands(FileMappingUploader instance)
        {
            _instance = instance;
        }

        /// <inheritdoc />
        public override string CommandsNamespace => "Calbedex.Plugins.Core.Upload.RPC.Commands";

        /// <summary>
        /// Perform the initialization.
        /// </summary>
        /// <returns>The Context Data.</returns>
        public PluginWeb_FileMappingContext Initialize()
        {
            // Builds a fresh context on each call; the page calls it when the dialog opens.
            return _instance.BuildContext();
        }

        /// <summary>
        /// Gets the building name.
        /// </summary>
        /// <returns>The name of the building.</returns>
        public string GetBuildingName()
        {
            // Returns the project name from the uploader as the building name shown on the page.
            return _instance.GetProjectName();
        }

        /// <summary>
        /// Gets file mapping options for files.
        /// </summary>
        /// <param name="localNativeFileIds">The files.</param>
        /// <param name="folderId">The current folder.</param>
        /// <returns>The file mapping options.</returns>
        public List<BoxPropertyDropdown> FetchFileMappingOptionsForFiles(List<string> localNativeFileIds, long? folderId)
        {
            // A null folder id is passed on as is; its handling rests with the uploader.
            return _instance.GetBoxDropdowns(localNativeFileIds, folderId);
        }

        /// <summary>
        /// Queries whether the user can proceed with file mappings commit.
        /// </summary>
        /// <param name="commitFiles">The query data.</param>
        /// <returns><c>True</c> if there are valid changes, otherwise <c>false</c>.</returns>
        public bool CanCommit(List<PluginWeb_FileMappingData> commitFiles)
        {
            // Commit is expected only after this returns true for the same list.
            return _instance.HasMappings(commitFiles);
        }

        /// <summary>
        /// Provides file mapping files.
        /// </summary>
        /// <param name="commitFiles">The commit data.</param>
        public void Commit(List<PluginWeb_FileMappingData> commitFiles)
        {
            // Applies mappings without checking them again, so the page must call CanCommit first.
            _instance.ApplyMappings(commitFiles);
        }
    }
}
