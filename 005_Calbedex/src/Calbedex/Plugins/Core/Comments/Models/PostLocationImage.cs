/*
 * Holds one snapshot image for a comment location: raw bytes, an image type, a file name, a store
 * GUID string and a list of key-value metadata pairs. Each property stores and returns its value
 * as given, with no validation.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class PostLocationImage
    {
        /// <summary>
        /// Null until a list is assigned; the setter keeps the caller's list, so later changes to
        /// it show here.
        /// </summary>
        private List<KeyValueStringString> metadata;
        /// <summary>
        /// The byte array is stored by reference, so changing the array after setting it also
        /// changes the image held here; Data is null until set.
        /// </summary>
        private byte[] data;
        private ImageType type;
        private string fileName;
        /// <summary>
        /// A plain string rather than a System.Guid, so no format is checked when it is set.
        /// </summary>
        private string binaryStoreGuid;

        public List<KeyValueStringString> Metadata
        {
            get
            {
                return this.metadata;
            }

            set
            {
                this.metadata = value;
            }
        }

        public byte[] Data
        {
            get
            {
                return this.data;
            }

            set
            {
                this.data = value;
            }
        }

        public ImageType Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileName;
            }

            set
            {
                this.fileName = value;
            }
        }

        public string BinaryStoreGuid
        {
            get
            {
                return this.binaryStoreGuid;
            }

            set
            {
                this.binaryStoreGuid = value;
            }
        }
    }
}
