using System;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    /// <summary>
    /// Represents the initial data sent to the Collab web client for Share.
    /// This class contains the properties that are JSON serialized and sent to the front end.
    /// </summary>
    // DO NOT RENAME OR MODIFY THESE PROPERTIES UNLESS YOU ARE CHANGING THE WEB CLIENT AS WELL.
    [CommandGroup]
    internal class PluginWeb_ShareInitData
    {
        /// <summary>
        /// These fields back the serialized properties, so the web client sees the property names,
        /// not these field names.
        /// </summary>
        private string _modelName;
        private string _modelPath;
        private Calbedex.Plugins.Core.Collab.SharedModels.Frontend.PluginWeb_UserGroupInfo _userDiscipline;
        private string _projectName;
        /// <summary>
        /// Defaults to false, so a fresh instance reports a new share rather than an overwrite.
        /// </summary>
        private bool _isOverwritingExistingFile;
        /// <summary>
        /// A DateTime cannot be null, so when left unassigned this holds DateTime.MinValue rather
        /// than being absent from the JSON.
        /// </summary>
        private DateTime _lastUpdatedDate;
        private string _existingFileName;

        /// <summary>
        /// Gets or sets the name of the model to be shared. This can remain unassigned.
        /// </summary>
        public string ModelName { get => _modelName; set => _modelName = value; }

        /// <summary>
        /// Gets or sets the path of the model to be shared. This can remain unassigned.
        /// </summary>
        public string ModelPath { get => _modelPath; set => _modelPath = value; }

        /// <summary>
        /// Gets or sets the discipline of the user sharing the model. This can remain unassigned.
        /// </summary>
        public Calbedex.Plugins.Core.Collab.SharedModels.Frontend.PluginWeb_UserGroupInfo UserDiscipline { get => _userDiscipline; set => _userDiscipline = value; }

        /// <summary>
        /// Gets or sets the name of the project. This can remain unassigned.
        /// </summary>
        public string ProjectName { get => _projectName; set => _projectName = value; }

        /// <summary>
        /// Gets or sets a value indicating whether the existing file is being overwritten.
        /// </summary>
        public bool IsOverwritingExistingFile { get => _isOverwritingExistingFile; set => _isOverwritingExistingFile = value; }

        /// <summary>
        /// Gets or sets the last updated date. This can remain unassigned.
        /// </summary>
        public DateTime LastUpdatedDate { get => _lastUpdatedDate; set => _lastUpdatedDate = value; }

        /// <summary>
        /// Gets or sets the existing file name. This can remain unassigned.
        /// </summary>
        public string ExistingFileName { get => _existingFileName; set => _existingFileName = value; }
    }
}
