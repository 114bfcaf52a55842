using System;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;


namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
    /// <summary>
    /// Initial data which is sent to the UI on opening the share dialog
    /// </summary>
    [PluginComponent]
    class PluginWeb_ShareInitData
    {
        string _modelName;
        string _modelPath;
        /// <summary>
        /// Carries both discipline id and name, unlike the delivery init data.
        /// </summary>
        PluginWeb_UserGroupInfo _userDiscipline;
        string _projectName;
        /// <summary>
        /// When false, LastUpdatedDate and ExistingFileName have no existing file to describe and
        /// keep their defaults.
        /// </summary>
        bool _isOverwritingExistingFile;
        /// <summary>
        /// A DateTime struct defaults to DateTime.MinValue when never set, never to null.
        /// </summary>
        DateTime _lastUpdatedDate;
        /// <summary>
        /// Kept separately from ModelName so the UI can show the stored name even after the user
        /// edits the name field.
        /// </summary>
        string _existingFileName;

        /// <summary> Model name of the current Revit file open in Revit </summary>
        public string ModelName
        {
            get { return _modelName; }
            set { _modelName = value; }
        }

        public string ModelPath
        {
            get { return _modelPath; }
            set { _modelPath = value; }
        }

        /// <summary> Current users discipline </summary>
        public PluginWeb_UserGroupInfo UserDiscipline
        {
            get { return _userDiscipline; }
            set { _userDiscipline = value; }
        }

        /// <summary> Current uploading project </summary>
        public string ProjectName
        {
            get { return _projectName; }
            set { _projectName = value; }
        }


        /// <summary> True if the file the user is sharing will overwrite an existing file </summary>
        public bool IsOverwritingExistingFile
        {
            get { return _isOverwritingExistingFile; }
            set { _isOverwritingExistingFile = value; }
        }

        /// <summary> Last time an existing file was updated </summary>
        public DateTime LastUpdatedDate
        {
            get { return _lastUpdatedDate; }
            set { _lastUpdatedDate = value; }
        }

        /// <summary> Stored file name of the existing file in case the user has changed the name in the Revit TextEdit </summary>
        public string ExistingFileName
        {
            get { return _existingFileName; }
            set { _existingFileName = value; }
        }

    }
}
