/*
 * Carries one image to post for a location: its raw bytes, image type, file name, a binary store
 * GUID and string key-value metadata. Each property only reads or writes its backing field, with
 * no checks and no copying, so the caller and this object share any array or list that is
 * assigned.
 */
using System.Collections.Generic;
using Calbedex.Plugins.Core.Client.Shared.Models;

namespace Calbedex.Plugins.Core.Comments.Models;

internal class PostLocationImage
{
    private List<KeyValueStringString> _metadata;

    private byte[] _data;

    private ImageType _type;

    private string _fileName;

    private string _binaryStoreGuid;

    public List<KeyValueStringString> Metadata
    {
        get
        {
            return _metadata;
        }
        set
        {
            _metadata = value;
        }
    }

    public byte[] Data
    {
        get
        {
            return _data;
        }
        set
        {
            _data = value;
        }
    }

    public ImageType Type
    {
        get
        {
            return _type;
        }
        set
        {
            _type = value;
        }
    }

    public string FileName
    {
        get
        {
            return _fileName;
        }
        set
        {
            _fileName = value;
        }
    }

    public string BinaryStoreGuid
    {
        get
        {
            return _binaryStoreGuid;
        }
        set
        {
            _binaryStoreGuid = value;
        }
    }
}
