/*
 * Packages one image for posting: its raw bytes, a type, a file name, key-value metadata and an
 * optional binary store GUID string, all as plain get/set properties with no validation.
 */
using System;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.RPC
{
    public class PostLocationImage
    {
        private List<KeyValueShared> _metadata;
        /// <summary>
        /// The byte array is held by reference, so changing its contents after assignment changes
        /// what this object carries.
        /// </summary>
        private byte[] _data;
        private LocationImageTypeEnum _type;
        private string _fileName;
        private string _binaryStoreGuid;

        public List<KeyValueShared> Metadata
        {
            get
            {
                return this._metadata;
            }
            set
            {
                this._metadata = value;
            }
        }

        public byte[] Data
        {
            get
            {
                return this._data;
            }
            set
            {
                this._data = value;
            }
        }

        public LocationImageTypeEnum Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }

        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                this._fileName = value;
            }
        }

        /// <summary>
        /// Marked as not required for serialization, so input without it leaves the string null; it
        /// is kept as text and is not parsed as a GUID here.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired = false)]
        public string BinaryStoreGuid
        {
            get
            {
                return this._binaryStoreGuid;
            }
            set
            {
                this._binaryStoreGuid = value;
            }
        }
    }
}
