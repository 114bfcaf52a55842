/*
 * Data for the share view, holding the model name and path, the project name, the user's
 * discipline as a group-info object and details about an existing file of the same share.
 * Properties store values without checks. Nothing initialises the fields, so the strings and
 * UserDiscipline start null, IsOverwritingExistingFile starts false, and LastUpdatedDate starts at
 * DateTime.MinValue until they are set.
 */
using System;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
	[RpcCommand]
	internal class PluginWeb_ShareInitData
	{
		private string _modelName;

		private string _modelPath;

		private PluginWeb_UserGroupInfo _userDiscipline;

		private string _projectName;

		private bool _isOverwritingExistingFile;

		private DateTime _lastUpdatedDate;

		private string _existingFileName;

		public string ModelName
		{
			get
			{
				return _modelName;
			}
			set
			{
				_modelName = value;
			}
		}

		public string ModelPath
		{
			get
			{
				return _modelPath;
			}
			set
			{
				_modelPath = value;
			}
		}

		public PluginWeb_UserGroupInfo UserDiscipline
		{
			get
			{
				return _userDiscipline;
			}
			set
			{
				_userDiscipline = value;
			}
		}

		public string ProjectName
		{
			get
			{
				return _projectName;
			}
			set
			{
				_projectName = value;
			}
		}

		public bool IsOverwritingExistingFile
		{
			get
			{
				return _isOverwritingExistingFile;
			}
			set
			{
				_isOverwritingExistingFile = value;
			}
		}

		public DateTime LastUpdatedDate
		{
			get
			{
				return _lastUpdatedDate;
			}
			set
			{
				_lastUpdatedDate = value;
			}
		}

		public string ExistingFileName
		{
			get
			{
				return _existingFileName;
			}
			set
			{
				_existingFileName = value;
			}
		}
	}
}
