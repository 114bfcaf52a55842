/*
 * Holds a location snapshot image as raw bytes, with its format, file name, key-value metadata and
 * binary store GUID; BoxCommentLocationModel references it as its Snapshot.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models
{
    internal class PostLocationImage
    {
        public List<KeyValueStringString> Metadata { get; set; }

        public byte[] Data { get; set; }

        public ImageFormat Type { get; set; }

        public string FileName { get; set; }

        public string BinaryStoreGuid { get; set; }
    }
}
