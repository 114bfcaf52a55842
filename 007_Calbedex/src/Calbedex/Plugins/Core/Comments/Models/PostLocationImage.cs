/*
 * Holds one image for a comment location: its raw bytes with their image type and file name,
 * key/value metadata, and a binary-store GUID.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class PostLocationImage
    {
        public List<KeyValueStringString> Metadata { get; set; }
        public byte[] Data { get; set; }
        public ImageType Type { get; set; }
        public string FileName { get; set; }
        public string BinaryStoreGuid { get; set; }
    }
}
