/*
 * Carries an image's raw bytes together with its file name, a binary store Guid string and
 * key-value metadata.
 */
using System.Collections.Generic;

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
