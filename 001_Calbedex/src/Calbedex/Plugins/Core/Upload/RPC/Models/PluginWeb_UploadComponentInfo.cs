/*
 * Bundles a layout, a list of files to upload and a list of last uploaded file strings for the
 * upload view. All three start as null, and the property names differ from their backing field
 * names.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
#pragma warning disable 1591
    class PluginWeb_UploadComponentInfo
    {
		private PluginWeb_UploadLayout _PluginWeb_UploadLayout;
		private List<PluginWeb_File> _PluginWeb_Files;
		private List<string> _LastUploadedFiles;

		public PluginWeb_UploadLayout Layout
		{
			get => this._PluginWeb_UploadLayout;
			set => this._PluginWeb_UploadLayout = value;
		}

		public List<PluginWeb_File> UploadFiles
		{
			get => this._PluginWeb_Files;
			set => this._PluginWeb_Files = value;
		}


		public List<string> LastUploadedFiles 
		{ 
			get => this._LastUploadedFiles; 
			set => this._LastUploadedFiles = value; 
		}
    }
#pragma warning restore 1591
}
