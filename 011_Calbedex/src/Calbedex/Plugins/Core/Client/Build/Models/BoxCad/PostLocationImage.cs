/*
 * Holds raw image bytes with their type, file name, a store identifier and key-value metadata;
 * neither Data nor Metadata is initialized, so both start null.
 */
using System;
using System.Collections.Generic;

using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad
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
