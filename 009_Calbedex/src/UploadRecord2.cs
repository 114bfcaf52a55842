/*
 * Carries the identifiers, file name and property list of one upload as plain get/set pairs over
 * private fields, with no validation; the ID values default to 0 and Filename and Properties to
 * null until assigned.
 */
using System.Collections.Generic;

internal sealed class UploadRecord2
{
    private long _buildingModelID;

    private long _buildingModelBaseID;

    private long _folderID;

    private long _uploadLogID;

    private string _filename;

    /// <summary>
    /// Properties keeps the assigned list instance, so later changes by the caller show through
    /// here.
    /// </summary>
    private List<FieldValue> _properties;

    public long BuildingModelID
    {
        get { return _buildingModelID; }
        set { _buildingModelID = value; }
    }

    public long BuildingModelBaseID
    {
        get { return _buildingModelBaseID; }
        set { _buildingModelBaseID = value; }
    }

    public long FolderID
    {
        get { return _folderID; }
        set { _folderID = value; }
    }

    public long UploadLogID
    {
        get { return _uploadLogID; }
        set { _uploadLogID = value; }
    }

    public string Filename
    {
        get { return _filename; }
        set { _filename = value; }
    }

    public List<FieldValue> Properties
    {
        get { return _properties; }
        set { _properties = value; }
    }
}
