/*
 * Holds an image upload as plain properties with no checks: raw bytes, a file name, a type value,
 * a metadata list and a GUID string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Calbedex.Plugins.Core.RPC
{
    public class PostLocationImage
    {
        private List<KeyValueShared> _metadata;
        private byte[] _data;
        private LocationImageTypeEnum _type;
        private string _fileName;
        private string _binaryStoreGuid;

        /// <summary>
        /// The only constructor; it leaves every reference null and Type at its type's default
        /// value.
        /// </summary>
        public PostLocationImage() { }

        public List<KeyValueShared> Metadata { get => _metadata; set => _metadata = value; }
        public byte[] Data { get => _data; set => _data = value; }
        public LocationImageTypeEnum Type { get => _type; set => _type = value; }
        public string FileName { get => _fileName; set => _fileName = value; }
        [DataMember(IsRequired = false)]
        public string BinaryStoreGuid { get => _binaryStoreGuid; set => _binaryStoreGuid = value; }
    }
}
