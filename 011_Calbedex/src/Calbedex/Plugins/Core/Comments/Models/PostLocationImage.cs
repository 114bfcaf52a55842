/*
 * Image attachment for a comment location, holding raw bytes, an ImageKind, a file name, a binary
 * store GUID and string key-value metadata. Nothing here checks that these members agree.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class PostLocationImage
    {
        public List<KeyValueStringString> Metadata
        {
            get;
            set;
        }

        public byte[] Data
        {
            get;
            set;
        }

        public ImageKind Type
        {
            get;
            set;
        }

        public string FileName
        {
            get;
            set;
        }

        public string BinaryStoreGuid
        {
            get;
            set;
        }
    }
}
