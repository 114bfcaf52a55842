using Calbedex.Plugins.Core.Errors;
using Calbedex.RevitPlugin2022.Core.CAD_BOX;
using Calbedex.RevitPlugin2022.Core.CAD_BOX.V2.Discovery;
using Calbedex.RevitPlugin2022.Core.CAD_BOX.V2.Storage;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Interop;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// Class used to combine the required CAD Properties and upload data
    /// </summary>
    public class CAD_BoxUploadData
    {
        private List<BoxCADColumn> columns;
        private List<CAD_BoxProperty> properties;
        private List<CAD_BoxFile> existingFiles;

        /// <summary>
        /// The Columns for the CAD Upload
        /// </summary>
        public List<BoxCADColumn> Columns
        {
            get
            {
                return columns;
            }

            set
            {
                columns = value;
            }
        }

        /// <summary>
        /// The list of CAD Box Properties
        /// </summary>
        public List<CAD_BoxProperty> Properties
        {
            get
            {
                return properties;
            }

            set
            {
                properties = value;
            }
        }

        /// <summary>
        /// Any existing files in Calbedex to allow the overwriting of those files in affected locations - like asset linking and model comparison assets
        /// </summary>
        public List<CAD_BoxFile> ExistingFiles
        {
            get
            {
                return existingFiles;
            }

            set
            {
                existingFiles = value;
            }
        }
    }
}
