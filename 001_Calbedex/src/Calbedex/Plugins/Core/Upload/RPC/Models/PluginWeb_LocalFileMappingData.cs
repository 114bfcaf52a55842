/*
 * Pairs a local file's name and native guid with a dropdown of Calbedex files, a sheet number and
 * a model flag. It is a plain property bag that checks nothing.
 */
using Calbedex.Plugins.Core.RPC;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
#pragma warning disable 1591
    /// <summary>
    /// Links one local file, by name and native guid, to an entry picked from CalbedexFiles.
    /// </summary>
    class PluginWeb_LocalFileMappingData
    {
		private string _LocalFileName;
		private string _NativeFileGuid;
		/// <summary>
		/// Starts as an empty string rather than null, so a mapping whose sheet number is never set
		/// still reads as empty text.
		/// </summary>
		private string _SheetNumber = string.Empty;
		private CAD_Dropdown _CalbedexFiles;
		private bool _IsModel;

		public PluginWeb_LocalFileMappingData()
		{
		}

		public string LocalFileName
		{
			get => this._LocalFileName;
			set => this._LocalFileName = value;
		}

		public string NativeFileGuid
		{
			get => this._NativeFileGuid;
			set => this._NativeFileGuid = value;
		}

		public string SheetNumber
		{
			get => this._SheetNumber;
			set => this._SheetNumber = value;
		}

		
		public CAD_Dropdown CalbedexFiles
		{
			get
			{
				return _CalbedexFiles;
			}
			set => this._CalbedexFiles = value;
		}

		public bool IsModel
		{
			get
			{
				return _IsModel;
			}
			set => this._IsModel = value;
		}
    }
#pragma warning restore 1591
}
