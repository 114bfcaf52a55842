/*
 * Stores an image and its descriptive data for BoxCommentLocationModel.Snapshot: raw bytes, an
 * image type, a file name, a binary store GUID string and a list of string key-value metadata
 * pairs. Properties only wrap their fields, so every value starts null or default and is never
 * checked against the others.
 */
using System;
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class PostLocationImage
    {
        private List<KeyValueStringString> _metadata;

        /// <summary>
        /// The setter keeps the caller's array rather than a copy, so changing its bytes afterwards
        /// alters this snapshot too.
        /// </summary>
        private byte[] _data;

        private ImageType _type;

        private string _fileName;

        private string _binaryStoreGuid;

        public List<KeyValueStringString> Metadata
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

        public ImageType Type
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
