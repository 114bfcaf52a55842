/*
 * Holds one image as raw bytes together with its ImageFormat, a file name, a binary store GUID
 * string and a list of string key-value metadata; BoxCommentLocationModel uses it as its snapshot.
 */
using Calbedex.Plugins.Core.Client.Shared.Models;
using System.Collections.Generic;

namespace Calbedex.Plugins.Core.Client.Build.Models.BoxCad;

internal class PostLocationImage
{
    private List<KeyValueStringString> metadata;
    /// <summary>
    /// The array is stored and returned by reference, so writing into it changes the image held
    /// here; nothing checks that the bytes match Type.
    /// </summary>
    private byte[] data;
    private ImageFormat type;
    private string fileName;
    private string binaryStoreGuid;
    public List<KeyValueStringString> Metadata {
        get {
            var result = metadata;
            return result;
        }
        set => metadata = value;
    }
    public byte[] Data
    {
        get {
            var result = data;
            return result;
        }
        set => data = value;
    }
    public ImageFormat Type
    {
        get {
            var result = type;
            return result;
        }
        set => type = value;
    }
    public string FileName
    {
        get {
            var result = fileName;
            return result;
        }
        set => fileName = value;
    }
    public string BinaryStoreGuid
    {
        get {
            var result = binaryStoreGuid;
            return result;
        }
        set => binaryStoreGuid = value;
    }
}
