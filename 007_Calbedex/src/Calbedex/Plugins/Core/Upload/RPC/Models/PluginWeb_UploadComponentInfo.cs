/*
 * Groups an upload layout, a list of upload files and a list of last uploaded file names into one
 * object, in the shape of the server JSON sample in the existing comment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    // from the server
    // json format
    // {"Layout":{"CustomColumns":[{"ColumnName":"TAGS","ColumnLabel":"Tags","ColumnKey":null,"ValueType":null,"ColumnValue":"test","TooltipLabel":"Tags"}]},"UploadFiles":[]}
    internal class PluginWeb_UploadComponentInfo
    {
        /// <summary>
        /// Unlike the lists in PluginWeb_UploadLayout, none of these fields is initialised, so each
        /// property returns null until it is set.
        /// </summary>
        private PluginWeb_UploadLayout _layout;
        private List<PluginWeb_File> _uploadFiles;
        /// <summary>
        /// The sample JSON carries no LastUploadedFiles entry.
        /// </summary>
        private List<string> _lastUploadedFiles;

        public PluginWeb_UploadLayout Layout
        {
            get
            {
                return _layout;
            }
            set
            {
                _layout = value;
            }
        }

		public List<PluginWeb_File> UploadFiles
        {
            get
            {
                return _uploadFiles;
            }
            set
            {
                _uploadFiles = value;
            }
        }

        public List<string> LastUploadedFiles
        {
            get
            {
                return _lastUploadedFiles;
            }
            set
            {
                _lastUploadedFiles = value;
            }
        }
    }
}
