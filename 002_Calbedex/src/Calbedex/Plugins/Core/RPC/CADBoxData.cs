/*
 * Groups the data for a CAD box upload as three lists: the columns, the property entries and the
 * files already present.
 */
namespace Calbedex.Plugins.Core.RPC
{

    public class CAD_BoxUploadData
    {
        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.BoxCADColumn> Columns { get; set; }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.CAD_BoxProperty> Properties { get; set; }

        public System.Collections.Generic.List<Calbedex.Plugins.Core.RPC.CAD_BoxFile> ExistingFiles { get; set; }
    }
}
