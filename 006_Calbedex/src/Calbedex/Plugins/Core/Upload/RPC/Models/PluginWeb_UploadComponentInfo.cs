/*
 * Groups the data that makes up the upload view: the layout settings, the list of files to upload,
 * and the names of the most recently uploaded files.
 */
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Upload.RPC.Models
{
    // ReSharper disable All
#pragma warning disable

    internal class PluginWeb_UploadComponentInfo
    {
        /// <summary>
        /// No constructor fills these fields, so all three properties are null until something
        /// assigns them.
        /// </summary>
        private PluginWeb_UploadLayout layout;
        private List<PluginWeb_File> uploadFiles;
        private List<string> lastUploadedFiles;

        public PluginWeb_UploadLayout Layout
        {
            get
            {
                return layout;
            }
            set
            {
                layout = value;
            }
        }

        public List<PluginWeb_File> UploadFiles
        {
            get
            {
                return uploadFiles;
            }
            set
            {
                uploadFiles = value;
            }
        }

        public List<string> LastUploadedFiles
        {
            get
            {
                return lastUploadedFiles;
            }
            set
            {
                lastUploadedFiles = value;
            }
        }
    }
}
