/*
 * Holds one column's settings as plain get/set properties over private fields, with no validation:
 * an id, a name, a field kind, an option list and a width. ListOptions returns the stored list
 * itself, so changes made through it alter this definition. The list remains null until a caller
 * assigns one.
 */
using System.Collections.Generic;

internal sealed class ColumnDefinition
{
    #region Class - Fields
    #region Class - Fields - ID
    private long id;
    #endregion
    #region Class - Fields - Name
    private string name;
    #endregion
    #region Class - Fields - MetadataType
    private FieldKind metadataType;
    #endregion
    #region Class - Fields - ListOptions
    private List<NamedValue> listOptions;
    #endregion
    #region Class - Fields - ColumnWidth
    /// <summary>
    /// No unit or range is enforced for the width here.
    /// </summary>
    private int columnWidth;
    #endregion
    #endregion
    #region Class - Properties
    #region Class - Properties - ID
    public long Id
    {
        get { return id; }
        set { id = value; }
    }
    #endregion
    #region Class - Properties - Name
    public string Name
    {
        get { return name; }
        set { name = value; }
    }
    #endregion
    #region Class - Properties - MetadataType
    public FieldKind MetadataType
    {
        get { return metadataType; }
        set { metadataType = value; }
    }
    #endregion
    #region Class - Properties - ListOptions
    public List<NamedValue> ListOptions
    {
        get { return listOptions; }
        set { listOptions = value; }
    }
    #endregion
    #region Class - Properties - ColumnWidth
    public int ColumnWidth
    {
        get { return columnWidth; }
        set { columnWidth = value; }
    }
    #endregion
    #endregion
}
