using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    /// <summary>
    /// An image that may be part of a Location. 
    /// </summary>
    public class PostLocationImage
    {
         private List<KeyValueShared> _metadata;
         /// <summary>
         /// The getter hands back the same array that was assigned, not a copy. Changing its bytes
         /// afterwards changes the image this object carries.
         /// </summary>
         private byte[] _data;
         /// <summary>
         /// When unset, this holds the enum's zero value, not "unknown", so senders should set it
         /// explicitly.
         /// </summary>
         private LocationImageTypeEnum _type;
         private string _fileName;
         private string _binaryStoreGuid;

         /// <summary>
         /// Metadata about the image.
         /// </summary>
         public List<KeyValueShared> Metadata
         {
             get => _metadata;
             set => _metadata = value;
         }

         public byte[] Data
         {
             get => _data;
             set => _data = value;
         }

         public LocationImageTypeEnum Type
         {
             get => _type;
             set => _type = value;
         }

         public string FileName
         {
             get => _fileName;
             set => _fileName = value;
         }

         /// <summary>
         /// This member may be absent from a payload, and then it stays null. Callers must allow
         /// for an image carried only in Data, with no GUID.
         /// </summary>
         [DataMember(IsRequired = false)]
         public string BinaryStoreGuid
         {
             get => _binaryStoreGuid;
             set => _binaryStoreGuid = value;
         }
    }
}
