/*
 * Mutable data holder describing an uploaded file's size, name, list of part codes, timestamp and
 * checksum. Each is a read-write property backed by a private field.
 */
using System.Collections.Generic;

public class UploadPayload
{
    private long fileSize;

    private string fileName;

    private List<ApplicationCode> parts;

    private long timestamp;

    private string checksum;

    public long FileSize
    {
        get
        {
            return fileSize;
        }
        set
        {
            fileSize = value;
        }
    }

    public string FileName
    {
        get
        {
            return fileName;
        }
        set
        {
            fileName = value;
        }
    }

    /// <summary>
    /// The list is stored by reference as given and starts null, so callers share the same list.
    /// </summary>
    public List<ApplicationCode> Parts
    {
        get
        {
            return parts;
        }
        set
        {
            parts = value;
        }
    }

    public long Timestamp
    {
        get
        {
            return timestamp;
        }
        set
        {
            timestamp = value;
        }
    }

    public string Checksum
    {
        get
        {
            return checksum;
        }
        set
        {
            checksum = value;
        }
    }
}
