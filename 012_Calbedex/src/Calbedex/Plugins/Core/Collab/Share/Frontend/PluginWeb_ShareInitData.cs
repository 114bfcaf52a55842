/*
 * A plain data holder for the share step, with seven read/write properties that each pass straight
 * through to their own private field and do no validation or change notification.
 */
using System;
using System.Windows;
using Calbedex.Plugins.Core.Collab.SharedModels.Frontend;

namespace Calbedex.Plugins.Core.Collab.Share.Frontend
{
	[CommandSet]
	internal class PluginWeb_ShareInitData
	{
		public string ModelName
		{
			get
			{
				return this._modelName;
			}
			set
			{
				this._modelName = value;
			}
		}

		public string ModelPath
		{
			get
			{
				return this._modelPath;
			}
			set
			{
				this._modelPath = value;
			}
		}

		public PluginWeb_UserGroupInfo UserDiscipline
		{
			get
			{
				return this._userDiscipline;
			}
			set
			{
				this._userDiscipline = value;
			}
		}

		public string ProjectName
		{
			get
			{
				return this._projectName;
			}
			set
			{
				this._projectName = value;
			}
		}

		/// <summary>
		/// Nothing here ties this flag to ExistingFileName or LastUpdatedDate, so each is set on
		/// its own.
		/// </summary>
		public bool IsOverwritingExistingFile
		{
			get
			{
				return this._isOverwritingExistingFile;
			}
			set
			{
				this._isOverwritingExistingFile = value;
			}
		}

		/// <summary>
		/// If no value is set, this returns default(DateTime), which is DateTime.MinValue rather
		/// than null.
		/// </summary>
		public DateTime LastUpdatedDate
		{
			get
			{
				return this._lastUpdatedDate;
			}
			set
			{
				this._lastUpdatedDate = value;
			}
		}

		public string ExistingFileName
		{
			get
			{
				return this._existingFileName;
			}
			set
			{
				this._existingFileName = value;
			}
		}

		/// <summary>
		/// Until a setter runs, the string and reference fields hold null, the flag holds false and
		/// the date holds DateTime.MinValue.
		/// </summary>
		private string _modelName;

		private string _modelPath;

		private PluginWeb_UserGroupInfo _userDiscipline;

		private string _projectName;

		private bool _isOverwritingExistingFile;

		private DateTime _lastUpdatedDate;

		private string _existingFileName;
	}
}
