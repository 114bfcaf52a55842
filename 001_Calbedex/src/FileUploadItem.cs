/*
 * Holds the data for uploading one CAD file: its path, extra XML elements, origin, rotation and
 * extent, alongside the Guid and Name from the base class. FromSource builds an item by copying
 * each of these from a CadFile, after which the accessors read or replace them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

internal sealed class FileUploadItem : Calbedex.Plugins.Core.Shared.Models.Plugin_AbstractData
{
    #region Private Attributes

    //Main Attributes
    private string _filepath;
    private Vector3 _origin;
    private double _rotation;
    private Vector3 _extent;
    /// <summary>
    /// Starts as an empty list, so GetXmlElements returns an empty list rather than null until
    /// SetXmlElements replaces it.
    /// </summary>
    private List<XElement> _additionalData = new List<XElement>();
    #endregion

    #region Public Methods
    public FileUploadItem()
    {
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Creates an upload item from the properties of a CAD file
    /// </summary>
    public static FileUploadItem FromSource(CadFile source)
    {
        // The source is not checked, so a null source fails at the first property read.
        FileUploadItem model = new FileUploadItem();

        model.Guid = source.Guid;
        model.Name = source.Name;
        model.SetFilePath(source.FilePath);
        model.SetXmlElements(source.XmlElements);
        model.Origin = source.GetOrigin();
        model.Rotation = source.GetRotation();
        model.Extent = source.GetExtent();

        return model;
    }
    #endregion

    #region Accessor Getters
    /// <summary>
    /// Gets the filepath
    /// </summary>
    /// <returns></returns>
    public string GetFilePath()
    {
        return _filepath;
    }

    /// <summary>
    /// Sets the Filepath
    /// </summary>
    /// <param name="filepath"></param>
    public void SetFilePath(string filepath)
    {
        _filepath = filepath;
    }

    public List<XElement> GetXmlElements()
    {
        return _additionalData;
    }

    /// <summary>
    /// Replaces the current export settings collection with a new one
    /// </summary>
    public void SetXmlElements(List<XElement> additional)
    {
        // Keeps the caller's list itself rather than a copy, and accepts null, after which
        // GetXmlElements returns null.
        _additionalData = additional;
    }
    #endregion

    #region Accessor Setters Getters
    public Vector3 Origin
    {
        get
        {
            return _origin;
        }
        set
        {
            _origin = value;
        }
    }
    public double Rotation
    {
        get
        {
            return _rotation;
        }
        set
        {
            _rotation = value;
        }
    }
    public Vector3 Extent
    {
        get
        {
            return _extent;
        }
        set
        {
            _extent = value;
        }
    }
    #endregion
}
