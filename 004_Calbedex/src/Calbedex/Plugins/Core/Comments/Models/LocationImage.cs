using System.Collections.Generic;
using System;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class LocationImage 
    {
        public List<KeyValueShared> Metadata;


        public byte[] Data;

        public string FileName;

        public string BinaryStoreGuid;

    }
}
