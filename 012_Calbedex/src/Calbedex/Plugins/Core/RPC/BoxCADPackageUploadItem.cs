using Calbedex.Plugins.Core.RPC;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// A package entry for an upload. PackageID is nullable, so an item can carry a name and
    /// description without any ID.
    /// </summary>
    public class BoxCADPackageUploadItem
    {
        /// <summary>
        /// Null means no ID is set. A long is used here rather than EntityId as in the other
        /// classes.
        /// </summary>
        public long? PackageID { get; set; }
        public string PackageName { get; set; }
        public string Description { get; set; }
    }
}
