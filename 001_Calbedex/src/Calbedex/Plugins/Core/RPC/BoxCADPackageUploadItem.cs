/*
 * Data contract for one package entry; PackageID is nullable, so an entry can be sent without an
 * identifier.
 */
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    [DataContract]
    public class BoxCADPackageUploadItem
    {
        [DataMember] public long? PackageID { get; set; }

        [DataMember] public string PackageName { get; set; }

        [DataMember] public string Description { get; set; }
    }
}
