/*
 * Holds one snapshot image as raw bytes with its type, file name, binary-store GUID and key/value
 * metadata; BoxCommentLocationModel.Snapshot refers to it.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
{
    internal class PostLocationImage
    {
        public List<KeyValueStringString> Metadata { get; set; }

        public byte[] Data { get; set; }

        public PostLocationViewImageType Type { get; set; }

        public string FileName { get; set; }

        public string BinaryStoreGuid { get; set; }
    }
}
