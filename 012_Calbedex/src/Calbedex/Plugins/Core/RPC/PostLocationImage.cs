using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class PostLocationImage
    {
    public List<KeyValueShared> Metadata { get; set; }
    public byte[] Data { get; set; }
    public LocationImageTypeEnum Type { get; set; }
    public string FileName { get; set; }
    /// <summary>
    /// May be left out of a payload, in which case it stays null.
    /// </summary>
    [DataMember(IsRequired = false)]
    public string BinaryStoreGuid { get; set; }
    }
}
